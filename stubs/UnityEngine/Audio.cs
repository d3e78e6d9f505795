// Stand-in for Unity's engine (UnityEngine, UnityEngine.Video): audio and video on clocks alone.
// Clips are blank placeholders with a name and a length; nothing is heard or seen, the console
// tells what starts and stops.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public static class AudioSettings
    {
        /// <summary>The audio clock runs on unscaled time: audio goes on while timeScale is 0.</summary>
        public static double dspTime => Time.unscaledClock;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string _name, int _lengthSamples, int _channels, int _frequency, bool _stream) =>
            new AudioClip { name = _name, length = (float)_lengthSamples / _frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, maxDistance = 500f;
        public bool loop, mute;
        public AudioRolloffMode rolloffMode;
        bool playing, paused;
        double startDsp;

        public bool isPlaying => playing && !paused && (loop || AudioSettings.dspTime < startDsp + (clip == null ? 0 : clip.length / pitch));
        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double _time)
        {
            playing = true;
            paused = false;
            startDsp = _time;
            string delay = _time > AudioSettings.dspTime ? $" in {_time - AudioSettings.dspTime:0.00} s" : "";
            Debug.Print($"audio start{delay}: {(clip != null ? clip.name : name)} (volume {volume:0.00}, pitch {pitch:0.00}{(mute ? ", muted" : "")})");
        }
        public void Stop()
        {
            if (isPlaying) Debug.Print($"audio stop: {clip?.name}");
            playing = false;
        }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; private set; }
        /// <summary>A blank placeholder clip (host's part).</summary>
        public static VideoClip Create(string _name, double _length) => new VideoClip { name = _name, length = _length };
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        AudioSource target;
        double start = double.NegativeInfinity;

        public bool isPlaying => clip != null && AudioSettings.dspTime < start + clip.length;
        public void Play()
        {
            start = AudioSettings.dspTime;
            Debug.Print($"video start: {clip?.name}");
        }
        public void Stop() => start = double.NegativeInfinity;
        public void EnableAudioTrack(ushort _track, bool _enabled) { }
        public void SetTargetAudioSource(ushort _track, AudioSource _source) => target = _source;
    }
}

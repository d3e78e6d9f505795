using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Attach this script on the Game Object containing the Game Manager.
/// </summary>
public class BAudioManager : MonoBehaviour
{
    /// <summary>
    /// A duplicate component destroys itself in Awake, so this only ever holds the first live
    /// manager; it is cleared again in OnDestroy.
    /// </summary>
    private static BAudioManager instance;

    public static bool MusicMuted = false;
    public static bool SfxMuted = false;
    private bool owner = false;

    public static BAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access creates the manager if none exists yet, so static calls such as
                // acquireAudioSource can run before any scene object has woken.
                instance = SingletonScriptGenerator.Create<BAudioManager>();
            }
            return instance;
        }
    }

    #region Create Source Functions

    /// <summary>
    /// Free wrappers, reused front first. Stop appends to the back, so the oldest released source
    /// is handed out next.
    /// </summary>
    private static LinkedList<SingleSourceAudioWrapper> audioSourcePool = new LinkedList<SingleSourceAudioWrapper>();
    /// <summary>
    /// Indexed by channel. Slots can be null, either as padding or after the music there was
    /// stopped.
    /// </summary>
    private static List<SingleSourceAudioWrapper> musicSources = new List<SingleSourceAudioWrapper>();
    /// <summary>
    /// Only sources created through CreateSfx are here, and only these are reached by sfx muting.
    /// Stop removes them.
    /// </summary>
    private static HashSet<SingleSourceAudioWrapper> playingSfx = new HashSet<SingleSourceAudioWrapper>();

    /// <summary>
    /// Create a control wrapper around a music audio source. A new audio source is acquired from the pool if necessary.
    /// The new source is set as a music source with a looping play back.
    /// It is up to the caller to call audioSource.Play() [tip: Chain the call from the function call]
    /// 
    /// Not thread safe!
    /// </summary>
    /// <param name="_channel">Channel to create the music audio source at</param>
    /// <param name="_clip">Audio clip of the music</param>
    /// <returns> IAudioWrapper object to configure the audio source </returns>
    public static SingleSourceAudioWrapper CreateMusic(int _channel, AudioClip _clip)
    {
        // A channel that already holds music is never replaced: the call returns null and the
        // existing source keeps playing. _channel must be zero or more, or the list index throws.
        var currentSource = GetMusic(_channel);
        if (currentSource == null)
        {
            currentSource = acquireAudioSource();
            var currentChannelSize = musicSources.Count;
            // Grows the list so that _channel becomes a valid index. For example, with 2 slots and
            // channel 5, 5 - 2 + 1 = 4 nulls are added, giving 6 slots.
            if (_channel >= musicSources.Count)
            {
                // Add null to pad to the target channel
                musicSources.AddRange(new SingleSourceAudioWrapper[_channel - currentChannelSize + 1]);
            }
            musicSources[_channel] = currentSource;

            // SetType re-applies the current mute flag and Set2DSound clears any 3D blend. A
            // pooled source keeps its mute and spatial settings from its last use until these run.
            return (SingleSourceAudioWrapper)currentSource.SetClip(_clip).SetType(AudioType.Music).SetLoop(true).Set2DSound();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// A variant of CreateMusic that will automatically play the audio clip.
    /// </summary>
    /// <param name="_channel"></param>
    /// <param name="_clip">Audio clip of the music</param>"
    /// <param name="_volume"></param>
    /// <param name="_pitch"></param>
    /// <param name="_delay"></param>
    /// <returns></returns>
    public static SingleSourceAudioWrapper CreateAndPlayMusic(int _channel, AudioClip _clip, float _volume = 1.0f, float _pitch = 1.0f, double _delay = 0.0)
    {
        var sourceController = CreateMusic(_channel, _clip);
        // Null-conditional, because CreateMusic returns null when the channel is taken. The caller
        // then also gets null.
        sourceController?.SetVolume(_volume).SetPitch(_pitch).SetDelay(_delay).Play();
        return sourceController;
    }

    /// <summary>
    /// A variant of CreateMusic that will automatically play the audio clip once, and release its resource when finish.
    /// </summary>
    /// <param name="_channel"></param>
    /// <param name="_clip">Audio clip of the music</param>"
    /// <param name="_volume"></param>
    /// <param name="_pitch"></param>
    /// <param name="_delay"></param>
    /// <returns></returns>
    public static SingleSourceAudioWrapper CreateAndPlayOnTimeMusic(int _channel, AudioClip _clip, float _volume = 1.0f, float _pitch = 1.0f, double _delay = 0.0)
    {
        var sourceController = CreateMusic(_channel, _clip);
        // Loop must be off before ReleaseWhenFinished, which ignores looping sources. The release
        // then clears the channel slot through Stop.
        sourceController?.SetLoop(false).SetVolume(_volume).SetPitch(_pitch).SetDelay(_delay).Play().ReleaseWhenFinished();
        return sourceController;
    }

    /// <summary>
    /// Helper function to cross fade between audio sources.
    /// </summary>
    /// <param name="_from"></param>
    /// <param name="_to"></param>
    /// <param name="_fadeOutTime"></param>
    /// <param name="_fadeOutDelay"></param>
    /// <param name="_fadeInTime"></param>
    /// <param name="_fadeInDelay"></param>
    public static void CrossFade(IAudioWrapper _from, IAudioWrapper _to, float _fadeOutTime = 1f, float _fadeOutDelay = 0f, float _fadeInTime = 1f, float _fadeInDelay = 0f)
    {
        // The two timers are independent. Fade-out and fade-in overlap whenever their delay and
        // time windows overlap.
        BCoroutine.WaitAndPerform(() => { _from.Stop(_fadeOutTime); }, _fadeOutDelay);
        BCoroutine.WaitAndPerform(() => { _to.Play(_fadeInTime); }, _fadeInDelay);
    }

    /// <summary>
    /// Get the music currently playing at the channel
    /// </summary>
    /// <param name="_channel">Channel to get the music audio source at</param>
    /// <returns>The music audio source IAudioWrapper at the channel</returns>
    public static SingleSourceAudioWrapper GetMusic(int _channel)
    {
        var currentChannelSize = musicSources.Count;
        // Out-of-range channels read as empty instead of throwing, which CreateMusic relies on to
        // decide whether to create.
        if (currentChannelSize == 0 || _channel >= currentChannelSize)
        {
            return null;
        }

        return musicSources[_channel];
    }

    /// <summary>
    /// Returns the channel the music audio source is playing at.
    /// If the music source is not playing, or if the music source is not found, returns -1.
    /// </summary>
    /// <param name="_aw"></param>
    /// <returns></returns>
    public static int GetChannel(SingleSourceAudioWrapper _aw)
    {
        return Utilities.IndexOf(musicSources, _aw);
    }

    /// <summary>
    /// Create a control wrapper around a sfx audio source. A new audio source is acquired from the pool if necessary.
    /// The new source is set as a sfx source.
    /// It is up to the caller to call audioSource.Play() [tip: Chain the call from the function call]
    /// </summary>
    /// <param name="_clip">Audio clip of the sound effect</param>
    /// <returns>IAudioWrapper object to configure the the audio source </returns>
    public static SingleSourceAudioWrapper CreateSfx(AudioClip _clip)
    {
        // Unlike music there is no limit per slot: every call takes a new or pooled source.
        var currentSource = acquireAudioSource();
        playingSfx.Add(currentSource);

        currentSource.SetClip(_clip).SetType(AudioType.Sfx).Set2DSound();
        return currentSource;
    }

    /// <summary>
    /// Create a control wrapper under a sfx audio source. A new audio source is acquired from the pool if necessary.
    /// The new source is set as a 3D sfx source at the desired world position.
    /// It is up to the caller to call audioSource.Play() [tip: Chain the call from the function call]
    /// </summary>
    /// <param name="_clip">Audio clip of the sound effect</param>
    /// <param name="_worldPosition">World position of the sound effect</param> 
    /// <param name="_distance">Distance for the sound to become silent</param>
    /// <returns>IAudioWrapper object to configure the audio source</returns>
    public static SingleSourceAudioWrapper CreateSfx(AudioClip _clip, Vector3 _worldPosition, float _distance = 30.0f, AudioRolloffMode _mode = AudioRolloffMode.Linear)
    {
        var currentSource = acquireAudioSource();
        playingSfx.Add(currentSource);

        // Set3DSound moves the pooled source's own transform. The position stays on the object
        // until the next Set3DSound.
        currentSource.SetClip(_clip).SetType(AudioType.Sfx).Set3DSound(_worldPosition, _distance, _mode);
        return currentSource;
    }

    /// <summary>
    /// Create a control wrapper under a 2D sfx audio source and play it. A new audio source is acquired from the pool if necessary.
    /// Sfx will be release when play back is done.
    /// </summary>
    /// <param name="_clip"></param>
    /// <param name="_volume"></param>
    /// <param name="_pitch"></param>
    /// <param name="_delay"></param>
    public static void CreateAndPlaySfx(AudioClip _clip, float _volume = 1.0f, float _pitch = 1.0f, double _delay = 0.0)
    {
        var sfx = CreateSfx(_clip).SetVolume(_volume).SetPitch(_pitch).SetLoop(false).SetDelay(_delay).Play();
        // Play already ran with loop off, so this waits for the clip to end and then returns the
        // source to the pool.
        sfx.ReleaseWhenFinished();
    }

    /// <summary>
    /// Acquires an audio source from the pooled audio sources or creates one if there is no audio source available.
    /// Not thread safe!
    /// </summary>
    /// <returns></returns>
    private static SingleSourceAudioWrapper acquireAudioSource()
    {
        SingleSourceAudioWrapper newSource;
        if (audioSourcePool.Count == 0)
        {
            var sourceGameObject = new GameObject("Audio Source");
            // New sources are children of the manager object. Keeping that object across scene
            // loads keeps every pooled source with it.
            sourceGameObject.transform.parent = Instance.gameObject.transform;
            DontDestroyOnLoad(Instance.gameObject);

            var source = sourceGameObject.AddComponent<AudioSource>();
            newSource = new SingleSourceAudioWrapper(source);
        }
        else
        {
            // Taken from the front of the pool. Stop resets volume, pitch, clip, loop and delay,
            // but not mute or spatial settings, so callers must set those.
            newSource = audioSourcePool.First.Value;
            audioSourcePool.RemoveFirst();
        }

        return newSource;
    }

    #endregion

    /// <summary>
    /// Mute the corresponding audio, either Music or Sfx
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_mute"></param>
    public static void MuteAudio(AudioType _type, bool _mute)
    {
        bool previouslyMuted;
        switch (_type)
        {
            case AudioType.Music:
                previouslyMuted = MusicMuted;
                MusicMuted = _mute;
                break;
            case AudioType.Sfx:
            // Any type other than Music is treated as sfx.
            default:
                previouslyMuted = SfxMuted;
                SfxMuted = _mute;
                break;
        }

        // State did not change, don't need to do anything
        if (previouslyMuted == _mute)
        {
            return;
        }

        setMuteAudioSourcesOfType(_type, _mute);
    }

    /// <summary>
    /// Force mute all. Only use to mute audio during pause. Use MuteAudio to mute individual sound type.
    /// </summary>
    public static void ForceMuteAudio(bool _mute)
    {
        if (_mute)
        {
            setMuteAudioSourcesOfType(AudioType.Music, true);
            setMuteAudioSourcesOfType(AudioType.Sfx, true);
        }
        else
        {
            setMuteAudioSourcesOfType(AudioType.Music, MusicMuted);
            setMuteAudioSourcesOfType(AudioType.Sfx, SfxMuted);
        }
    }

    private static void setMuteAudioSourcesOfType(AudioType _type, bool _muted)
    {
        switch (_type)
        {
            case AudioType.Music:
                {
                    for (int i = 0; i < musicSources.Count; ++i)
                    {
                        var musicAudioSource = musicSources[i];
                        // Padding and stopped channels are null, hence the null-conditional call.
                        musicAudioSource?.SetMute(_muted);
                    }
                    break;
                }
            case AudioType.Sfx:
                {
                    // Sources created later are not reached here. They read the flags themselves
                    // in SetType.
                    foreach (var sfxAudioSource in playingSfx)
                    {
                        sfxAudioSource.SetMute(_muted);
                    }
                    break;
                }
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Marks this component as the registered one, so that destroying a rejected duplicate
            // does not clear the static reference.
            owner = true;
        }
        else Destroy(this);
    }

    private void OnEnable()
    {
        // The mute flags are static and outlive the component, so enabling it pushes them back
        // onto every tracked source.
        setMuteAudioSourcesOfType(AudioType.Music, MusicMuted);
        setMuteAudioSourcesOfType(AudioType.Sfx, SfxMuted);
    }

    private void OnDestroy()
    {
        if (owner)
            instance = null;
    }

    #region Coroutine

    //countdown to auto destruction of sfx.
    private static System.Collections.IEnumerator waitForSFXEndThenDestroy(SingleSourceAudioWrapper _aw, Action _onRelease = null)
    {
        // Checked once per frame; a paused source waits for UnPause. The Stop call below resets the
        // source and returns it to the pool before the callback runs.
        while (_aw.Source.isPlaying || _aw.Paused)
        {
            yield return null;
        }
        _aw.Stop();

        if (_onRelease != null)
        {
            _onRelease();
        }
    }

    #endregion

    public interface IAudioWrapper
    {
        double Delay { get; }
        /// <summary>
        /// Set the switch of AudioType of the SingleAudioSourceWrapper
        /// Also sets the switch showing if it is currently muted.
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        IAudioWrapper SetType(AudioType _type);
        IAudioWrapper SetClip(AudioClip _clip);
        IAudioWrapper SetVolume(float _volume);
        IAudioWrapper SetPitch(float _pitch);

        /// <summary>
        /// Set the delay in seconds of the sound playback. Delay is scheduled in the AudioMixer.
        /// It is possible to schedule a delay smaller than the current frame, so should be ok for synchronizing with foot steps.
        /// </summary>
        /// <param name="_delay"></param>
        /// <returns></returns>
        IAudioWrapper SetDelay(double _delay);

        /// <summary>
        /// Set the SingleAudioSourceWrapper to a 3D sound at the desire world location
        /// </summary>
        /// <param name="_worldSpacePosition"></param>
        /// <param name="_maxDistance">Distance where the sound will fall silent</param>
        /// <returns></returns>
        IAudioWrapper Set3DSound(Vector3 _worldSpacePosition, float _maxDistance = 30.0f, AudioRolloffMode rollOff = AudioRolloffMode.Linear);

        /// <summary>
        /// Set the SingleAudioSourceWrapper to a 2D sound
        /// </summary>
        /// <returns></returns>
        IAudioWrapper Set2DSound();
        IAudioWrapper SetMute(bool _mute);
        IAudioWrapper SetLoop(bool _loop);

        /// <summary>
        /// Play the SingleAudioSourceWrapper. A fade in time can be given in seconds.
        /// </summary>
        /// <param name="_fadeInTime">FadeIn Time in seconds</param>
        /// <returns></returns>
        IAudioWrapper Play(float _fadeInTime = 0.0f);
        Tweener FadeToVolume(float _volume, float _duration);
        void Pause();
        void UnPause();
        void Stop();

        /// <summary>
        /// Stop the SingleAudioSourceWrapper. A fade out time can be given in seconds.
        /// </summary>
        /// <param name="_fadeTime"></param>
        void Stop(float _fadeTime);

        /// <summary>
        /// Release the source when the audio source stop playing.
        /// </summary>
        void ReleaseWhenFinished(Action _onRelease = null);
    }

    /// <summary>
    /// A wrapper that contains one single audio source. Child classes to create custom controller.
    /// </summary>
    public class SingleSourceAudioWrapper : IAudioWrapper
    {
        /// <summary>
        /// Play, Stop and release all act on this one source. After Stop the wrapper is in the
        /// pool, and a later caller may reuse the same object.
        /// </summary>
        public AudioSource Source { get => source; }
        public AudioType Type { get => type; }
        /// <summary>
        /// Seconds to wait before playback, used by Play on the DSP clock. Stop resets it to 0.
        /// </summary>
        public double Delay { get => delay; private set => delay = value; }
        public bool Paused { get; private set; }

        private AudioSource source;
        private AudioType type;
        private double delay;
        private Coroutine release;

        public SingleSourceAudioWrapper(AudioSource _source)
        {
            source = _source;
        }

        // Call this immediately from the wrapper using the AudioManager reference
        public IAudioWrapper SetType(AudioType _type)
        {
            type = _type;
            // Muted only when the flag for its own category is set.
            var currentMuted =  _type == AudioType.Sfx && SfxMuted || _type == AudioType.Music && MusicMuted;
            return SetMute(currentMuted);
        }

        public IAudioWrapper SetClip(AudioClip _clip)
        {
            source.clip = _clip;
            return this;
        }

        public IAudioWrapper SetVolume(float _volume)
        {
            source.volume = _volume;
            return this;
        }

        public IAudioWrapper SetPitch(float _pitch)
        {
            source.pitch = _pitch;
            return this;
        }

        public IAudioWrapper SetDelay(double _delay)
        {
            Delay = _delay;
            return this;
        }

        public IAudioWrapper Set3DSound(Vector3 _worldSpacePosition, float _maxDistance = 30.0f, AudioRolloffMode rollOff = AudioRolloffMode.Linear)
        {
            source.spatialBlend = 1.0f;
            source.rolloffMode = rollOff;
            source.maxDistance = _maxDistance;
            source.transform.position = _worldSpacePosition;
            return this;
        }

        public IAudioWrapper Set2DSound()
        {
            source.spatialBlend = 0.0f;
            return this;
        }

        public IAudioWrapper SetMute(bool _mute)
        {
            source.mute = _mute;
            return this;
        }

        public IAudioWrapper SetLoop(bool _loop)
        {
            source.loop = _loop;
            return this;
        }

        public IAudioWrapper Play(float _fadeInTime = 0.0f)
        {
            Paused = false;
            Tweener fadeInTween = null;
            if (_fadeInTime > 0.0f)
            {
                // Completing a zero-length fade sets the volume to 0 at once, so the fade-in
                // starts from silence. The fade always ends at volume 1, whatever SetVolume set.
                source.DOFade(0.0f, 0.0f).Kill(true);
                fadeInTween = source.DOFade(1.0f, _fadeInTime);
            }

            if (Delay > 0.0)
            {
                // Scheduled on the audio DSP clock rather than by frames. The fade-in tween is
                // delayed by the same amount so that it starts with the sound.
                source.PlayScheduled(AudioSettings.dspTime + Delay);

                fadeInTween?.SetDelay((float)Delay);
            }
            else
            {
                source.Play();
            }

            return this;
        }

        public Tweener FadeToVolume(float _volume, float _duration)
        {
            return source.DOFade(_volume, _duration).SetEase(Ease.Linear);
        }

        public void Pause()
        {
            source.Pause();
            Paused = true;
        }

        public void UnPause()
        {
            source.UnPause();
            Paused = false;
        }

        public void Stop()
        {
            source.Stop();
            // Kills tweens targeting the source, such as a running fade, so they cannot change the
            // volume after it is reset and pooled.
            DOTween.Kill(source);
            source.clip = null;
            source.volume = 1.0f;
            source.pitch = 1.0f;
            source.loop = false;
            Delay = 0.0;
            Paused = false;
            // Ends a pending release, which would otherwise stop the source again once it is
            // pooled or in use by another caller.
            if (release != null)
            {
                BAudioManager.Instance.StopCoroutine(release);
                release = null;
            }

            // remove it from playingSfx / or remove from musicSources
            if (type == AudioType.Sfx && playingSfx.Contains(this))
            {
                playingSfx.Remove(this);
            }
            else if (type == AudioType.Music)
            {
                // Clears every slot that holds this wrapper, leaving null so that other channel
                // indices do not shift.
                for (int i = 0; i < musicSources.Count; ++i)
                {
                    if (musicSources[i] == this)
                    {
                        musicSources[i] = null;
                    }
                }
            }
            audioSourcePool.AddLast(this);
        }

        public void Stop(float _fadeTime)
        {
            // When the fade completes, Stop resets the volume to 1 before the source goes back to
            // the pool.
            FadeToVolume(0.0f, _fadeTime).OnComplete(Stop);
        }

        public void ReleaseWhenFinished(Action _onRelease = null)
        {
            // A looping source is never released automatically, and any _onRelease given here
            // never runs.
            if (!source.loop)
            {
                release = BAudioManager.Instance.StartCoroutine(BAudioManager.waitForSFXEndThenDestroy(this, _onRelease));
            }
        }
    }

    /// <summary>
    /// A wrapper that wraps around multiple audio sources. 
    /// </summary>
    public class MultiSourceAudioWrapper : IAudioWrapper
    {
        public readonly List<IAudioWrapper> Layers = new List<IAudioWrapper>();
        /// <summary>
        /// SetDelay forwards to the layers and does not change this value.
        /// </summary>
        public double Delay { get => delay; private set => delay = value; }

        private double delay;

        public MultiSourceAudioWrapper() { }

        public void AddLayer(IAudioWrapper _layer)
        {
            Layers.Add(_layer);
        }

        /// <summary>
        /// Unwrap into source list
        /// </summary>
        /// <param name="_item"></param>
        /// <param name="_list"></param>
        private void unwrap(MultiSourceAudioWrapper _item, List<SingleSourceAudioWrapper> _list)
        {
            // Flattens nested wrappers into their single sources, depth first. Layers of any other
            // IAudioWrapper type are skipped.
            for (int i = 0; i < _item.Layers.Count; ++i)
            {
                var layer = _item.Layers[i] as SingleSourceAudioWrapper;
                var multiLayer = _item.Layers[i] as MultiSourceAudioWrapper;
                if (layer != null)
                {
                    _list.Add(layer);
                }
                else if (multiLayer != null)
                {
                    unwrap(multiLayer, _list);
                }
            }
        }

        public IAudioWrapper SetType(AudioType _type)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetType(_type);
            }

            return this;
        }

        public IAudioWrapper SetClip(AudioClip _clip)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetClip(_clip);
            }

            return this;
        }

        public IAudioWrapper SetVolume(float _volume)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetVolume(_volume);
            }

            return this;
        }

        public IAudioWrapper SetPitch(float _pitch)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetPitch(_pitch);
            }

            return this;
        }

        public IAudioWrapper SetDelay(double _delay)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetDelay(_delay);
            }

            return this;
        }

        public IAudioWrapper Set3DSound(Vector3 _worldSpacePosition, float _maxDistance = 30.0f, AudioRolloffMode _rollOff = AudioRolloffMode.Linear)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].Set3DSound(_worldSpacePosition, _maxDistance, _rollOff);
            }

            return this;
        }

        public IAudioWrapper Set2DSound()
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].Set2DSound();
            }

            return this;
        }

        public IAudioWrapper SetMute(bool _mute)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetMute(_mute);
            }

            return this;
        }

        public IAudioWrapper SetLoop(bool _loop)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].SetLoop(_loop);
            }

            return this;
        }

        /// <summary>
        /// Play all layers with respect to each layer's individual play back delay.
        /// </summary>
        /// <param name="_fadeInTime"></param>
        /// <returns></returns>
        public IAudioWrapper Play(float _fadeInTime = 0.0f)
        {
            if (Layers.Count != 0)
            {
                var sources = new List<SingleSourceAudioWrapper>();
                unwrap(this, sources);
                // Every fade-in waits for the earliest layer. With delays of 0.2 and 0.5, both
                // fades start at 0.2 s, while the second layer only becomes audible at 0.5 s.
                double minDelay = sources.Min(c => c.Delay);
                for (int i = 0; i < sources.Count; ++i)
                {
                    var source = sources[i];
                    // Each layer uses its own Delay, scheduled from the same DSP time. This
                    // wrapper's Delay and the layers' Play methods are not used.
                    source.Source.PlayScheduled(AudioSettings.dspTime + source.Delay);

                    // Unlike the single-source Play, each layer fades back to the volume it had
                    // before playing.
                    float volume = source.Source.volume;
                    source.Source.DOFade(0.0f, 0.0f).Kill(true);
                    source.Source.DOFade(volume, _fadeInTime).SetDelay((float)minDelay);
                }
            }
            return this;
        }

        /// <summary>
        /// A common fade go into all layers. If there is individual delay per layer, use proper fade controller to fade into the layers respectively.
        /// </summary>
        /// <param name="_volume"></param>
        /// <param name="_duration"></param>
        /// <returns></returns>
        public Tweener FadeToVolume(float _volume, float _duration)
        {
            Tweener fadeTween = null;
            for (int i = 0; i < Layers.Count; ++i)
            {
                fadeTween = Layers[i].FadeToVolume(_volume, _duration);
            }

            // Only the last layer's tween is returned, and null when there are no layers.
            return fadeTween;
        }

        public void Pause()
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].Pause();
            }
        }

        public void UnPause()
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].UnPause();
            }
        }

        public void Stop()
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].Stop();
            }
            // The wrapper is empty after stopping, and its layers are in the pool.
            Layers.Clear();
        }

        public void Stop(float _fadeTime)
        {
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].Stop(_fadeTime);
            }
            // The layers stay listed while their fades run and are cleared later, using the same
            // fade time.
            BCoroutine.WaitAndPerform(Layers.Clear, _fadeTime);
        }

        public void ReleaseWhenFinished(Action _onRelease = null)
        {
            // Counts down once for each direct layer. A nested multi layer counts once, when all
            // of its own layers have finished. The callback never fires if any layer loops, is
            // stopped first, or if there are no layers.
            int count = Layers.Count;
            Action onReleaseLayerStopped = () =>
            {
                count--;
                if (count == 0)
                {
                    Layers.Clear();
                    if (_onRelease != null)
                    {
                        _onRelease();
                    }
                }
            };
            for (int i = 0; i < Layers.Count; ++i)
            {
                Layers[i].ReleaseWhenFinished(onReleaseLayerStopped);
            }
        }
    }
}

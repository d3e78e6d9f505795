/*
 * Tests BAudioManager's numbered music channels, pooled sound effects, per-type and forced muting,
 * and layered music with cross-fades. Each test makes named clips of a chosen length with
 * Scenes.Clip, plays them through the manager, then advances the simulated clock with Run. It
 * finds the AudioSource that holds a clip by that clip's name. A source whose clip has been
 * cleared counts as released back to the manager, and a released music wrapper reports channel -1.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Wrapper = BAudioManager.SingleSourceAudioWrapper;
using Layers = BAudioManager.MultiSourceAudioWrapper;

public class AudioTests : World
{
    static AudioClip clip(string _name, float _seconds = 1f) => Scenes.Clip(_name, _seconds);
    /// <summary>
    /// Single throws unless exactly one source in the scene holds a clip of that name, so every
    /// clip in a test needs its own name.
    /// </summary>
    static AudioSource playing(string _clip) => Object.FindObjectsOfType<AudioSource>().Single(s => s.clip != null && s.clip.name == _clip);

    [Fact]
    public void MusicTakesFreeChannelsAndReleasesOneShotMusic()
    {
        var song = clip("Song");
        Wrapper music = BAudioManager.CreateAndPlayMusic(3, song);
        Assert.Null(BAudioManager.GetMusic(1));
        Assert.Same(music, BAudioManager.GetMusic(3));
        Assert.Equal(3, BAudioManager.GetChannel(music));
        // A request for a channel that is already taken returns null and leaves the first song on
        // it.
        Assert.Null(BAudioManager.CreateAndPlayMusic(3, clip("Other")));
        Assert.Same(song, music.Source.clip);
        Assert.True(music.Source.isPlaying && music.Source.loop);

        Wrapper jingle = BAudioManager.CreateAndPlayOnTimeMusic(1, clip("Jingle", 0.5f), 1f, 2f);
        Run(0.2f);
        Assert.Same(jingle, BAudioManager.GetMusic(1));
        Run(0.1f);
        Assert.Null(BAudioManager.GetMusic(1));
        Assert.Null(jingle.Source.clip);
        Assert.Equal(-1, BAudioManager.GetChannel(jingle));
        // After the jingle is released, the looping song on channel 3 must still be there two
        // seconds later.
        Run(2f);
        Assert.Same(music, BAudioManager.GetMusic(3));
    }

    [Fact]
    public void SfxPlaysAndGoesBackToThePool()
    {
        BAudioManager.CreateAndPlaySfx(clip("Pop", 0.3f), 0.5f, 1.5f);
        AudioSource pop = playing("Pop");
        Assert.Equal(0.5f, pop.volume);
        Run(0.25f);
        // On release the source loses its clip and its volume goes back to 1, even though it was
        // played at 0.5.
        Assert.Null(pop.clip);
        Assert.Equal(1f, pop.volume);
        int sources = Object.FindObjectsOfType<AudioSource>().Length;
        BAudioManager.CreateAndPlaySfx(clip("Pop again"));
        // The next sfx reuses the freed source, so the number of AudioSources in the scene does
        // not grow.
        Assert.Equal(sources, Object.FindObjectsOfType<AudioSource>().Length);

        var spatial = BAudioManager.CreateSfx(clip("Bird"), new Vector3(5f, 6f, 0f), 12f, AudioRolloffMode.Logarithmic).Source;
        Assert.Equal((1f, AudioRolloffMode.Logarithmic, 12f), (spatial.spatialBlend, spatial.rolloffMode, spatial.maxDistance));
        Assert.Equal(new Vector3(5f, 6f, 0f), spatial.transform.position);

        // With a 1 s delay, the 0.2 s clip is still loaded at 1.1 s and released by 1.3 s.
        BAudioManager.CreateAndPlaySfx(clip("Late", 0.2f), _delay: 1.0);
        AudioSource late = playing("Late");
        Run(1.1f);
        Assert.NotNull(late.clip);
        Run(0.2f);
        Assert.Null(late.clip);

        var paused = BAudioManager.CreateSfx(clip("Paused", 0.5f));
        paused.Play().ReleaseWhenFinished();
        // A paused source is not released, even after its 0.5 s length has passed. Release happens
        // only once it plays again.
        paused.Pause();
        Run(0.6f);
        Assert.NotNull(paused.Source.clip);
        paused.UnPause();
        Run(0.1f);
        Assert.Null(paused.Source.clip);

        var stopped = BAudioManager.CreateSfx(clip("Stopped", 0.5f));
        stopped.Play().ReleaseWhenFinished();
        stopped.Stop();
        Run(0.1f);
        var taken = new System.Collections.Generic.List<Wrapper>();
        // Sources are taken until a new AudioSource appears, which means the pool has run out.
        // Distinct then shows that no wrapper was handed out twice, and that includes the source
        // freed by Stop.
        for (sources = Object.FindObjectsOfType<AudioSource>().Length; Object.FindObjectsOfType<AudioSource>().Length == sources;)
            taken.Add(BAudioManager.CreateSfx(clip("Take")));
        Assert.Equal(taken.Count, taken.Distinct().Count());
    }

    [Fact]
    public void MuteReachesPlayingAndLaterSourcesOfItsType()
    {
        Wrapper music = BAudioManager.CreateAndPlayMusic(0, clip("Song"));
        var sfx = (Wrapper)BAudioManager.CreateSfx(clip("Hum")).SetLoop(true).Play();
        // Muting music reaches the music that is playing and music made later, but never sfx.
        BAudioManager.MuteAudio(AudioType.Music, true);
        Assert.True(music.Source.mute);
        Assert.False(sfx.Source.mute);
        Assert.True(BAudioManager.CreateMusic(2, clip("Later")).Source.mute);
        Assert.False(BAudioManager.CreateSfx(clip("Later sfx")).Source.mute);

        BAudioManager.ForceMuteAudio(true);
        Assert.True(sfx.Source.mute);
        // Turning the forced mute off puts each source back to its own type's flag, so the music
        // stays muted and the sfx is heard again.
        BAudioManager.ForceMuteAudio(false);
        Assert.True(music.Source.mute);
        Assert.False(sfx.Source.mute);

        BAudioManager.MusicMuted = false;
        BAudioManager.Instance.enabled = false;
        BAudioManager.Instance.enabled = true;
        Assert.False(music.Source.mute);
        sfx.Stop();
    }

    [Fact]
    public void LayersPlayAtTheirDelaysAndFadeOut()
    {
        var layers = new Layers();
        // Loop waits 0.5 s and plays its 1 s clip until 1.5 s, while Intro ends at 1 s. So at 1.2
        // s channel 1 is already free and the callback has not run. At 1.6 s the callback has run
        // once and Layers is empty.
        layers.AddLayer(BAudioManager.CreateMusic(0, clip("Loop")).SetLoop(false).SetDelay(0.5));
        layers.AddLayer(BAudioManager.CreateMusic(1, clip("Intro")).SetLoop(false));
        int released = 0;
        layers.Play();
        layers.ReleaseWhenFinished(() => released++);
        Run(1.2f);
        Assert.True(playing("Loop").isPlaying);
        Assert.Null(BAudioManager.GetMusic(1));
        Assert.Equal(0, released);
        Run(0.4f);
        Assert.Equal(1, released);
        Assert.Empty(layers.Layers);

        var from = new Layers();
        from.AddLayer(BAudioManager.CreateMusic(0, clip("From")));
        from.AddLayer(BAudioManager.CreateMusic(1, clip("From intro")));
        from.Play();
        var to = new Layers();
        to.AddLayer(BAudioManager.CreateMusic(3, clip("To")));
        // At 0.5 s both sides are mid-fade, with volumes strictly between 0 and 1, and the from
        // side still holds both layers. By 1.1 s the from side is released and empty, and the to
        // side plays at full volume.
        BAudioManager.CrossFade(from, to);
        Run(0.5f);
        Assert.InRange(playing("From").volume, 0.01f, 0.99f);
        Assert.InRange(playing("To").volume, 0.01f, 0.99f);
        Assert.Equal(2, from.Layers.Count);
        Run(0.6f);
        Assert.Null(BAudioManager.GetMusic(0));
        Assert.Empty(from.Layers);
        Assert.Equal(1f, playing("To").volume);
        Assert.True(playing("To").isPlaying);
    }
}

/*
 * Runs each example scene through the shared World setup: a test loads a scene on Host, moves
 * simulated time forward with Run, presses keys, and then checks the lines Host recorded, the
 * music channels, on-screen labels and scene objects. Most steps wait only as long as one stage
 * needs, so the checks between them catch changes partway through. The helpers look objects up
 * again on every call, so they see whatever exists at that moment.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The example's scenes, run as the start runs them.</summary>
public class SceneTests : World
{
    static AudioSource source(string _clip) => Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == _clip);
    /// <summary>
    /// The null-conditional makes an empty channel read as null, which the asserts below check with
    /// Assert.Null or a null tuple member.
    /// </summary>
    static string music(int _channel) => BAudioManager.GetMusic(_channel)?.Source.clip.name;
    static TextMeshProUGUI label(string _name) => Find<TextMeshProUGUI>(_name);

    /// <summary>
    /// Each search starts one past the previous match, so the lines must have been logged in the
    /// given order. For example, a match at index 3 makes the next search start at 4. A missing
    /// line fails with that line as the message.
    /// </summary>
    static void inOrder(params string[] _lines)
    {
        int at = -1;
        foreach (string line in _lines)
        {
            at = Host.Lines.FindIndex(at + 1, l => l.Contains(line));
            Assert.True(at >= 0, line);
        }
    }

    [Fact]
    public void IntroPlaysTvStaticCommercialsAndMcThenLoadsGameplay()
    {
        Host.Load("Intro");
        Run(1.9f);
        Assert.True(Logged("hidden: Start Text"));
        Host.Press(KeyCode.Return);
        Run(3.6f);
        // Only a partial volume is expected at this point, not silence and not full volume.
        Assert.InRange(source("Static Loop").volume, 0.05f, 0.19f);
        Run(14f);
        inOrder("text: Start Text: \"TV: ON\"", "hidden: Start Prompt", "instantiated: FadeCanvas", "shown: Static", "audio start: Static Loop",
            "audio start: Channel Change", "video start: Commercial 1", "audio start: TV (volume 1.00", "video start: Commercial 2",
            "audio start: TV (volume 0.50", "video start: Commercial 3", "audio start: TV (volume 0.20", "shown: MC Intro",
            "audio start: Intro Music (volume 0.50", "scene: Gameplay");
        Assert.Equal("Intro Music", music(0));
    }

    [Fact]
    public void GameplayDadMovesCameraFollowsAndBoxIsLaunched()
    {
        Host.Load("Gameplay");
        Run(2.1f);
        Host.Press(KeyCode.D, 1f);
        Run(1f);
        var dad = GameObject.FindWithTag("Player").transform;
        Assert.True(dad.position.x > 400f);
        // The camera must have moved right but still lag behind the player.
        Assert.InRange(Camera.main.transform.position.x, 200f, dad.position.x);
        Assert.True(Logged("audio start: Box Bump"));
        Assert.True(Find<Rigidbody2D>("Box").velocity.y > 0f);
    }

    [Fact]
    public void ExampleAudioKeysPlayCrossFadeStopFadeMuteAndPitch()
    {
        Host.Load("ExampleAudio");
        Run(0.5f);
        Host.Press(KeyCode.E);
        Run(0.1f);
        Assert.Equal(("Beach", "Beach Intro"), (music(0), music(1)));
        Assert.Equal("E: Cross Fade to Junkyard", label("E").text);
        Host.Press(KeyCode.E);
        Run(1.2f);
        // The cross-fade empties channel 0 and moves the new pair onto channels 3 and 4.
        Assert.Equal((null, "Junkyard", "Junkyard Intro"), (music(0), music(3), music(4)));
        Host.Press(KeyCode.D);
        Run(0.1f);
        Assert.Null(music(3));
        Assert.Equal("E: Play beach music - with intro", label("E").text);

        Host.Press(KeyCode.E);
        Run(0.1f);
        Host.Press(KeyCode.F);
        Run(0.5f);
        // Checked halfway through, the label and the intro source are both partly faded. Once the
        // fade ends, channel 0 is empty and the label is fully opaque again.
        Assert.InRange(label("F").color.a, 0.01f, 0.99f);
        Assert.InRange(source("Beach Intro").volume, 0.01f, 0.99f);
        Run(0.7f);
        Assert.Null(music(0));
        Assert.Equal(1f, label("F").color.a);

        Host.Press(KeyCode.M);
        Run(0.05f);
        Assert.Equal("M: Music Muted? True", label("M").text);
        Host.Press(KeyCode.N);
        Run(0.05f);
        Assert.True(BAudioManager.SfxMuted);
        Host.Press(KeyCode.A);
        Run(0.05f);
        // The check passes if any one of the three sounds started.
        Assert.Contains(new[] { "Jump", "Hit", "Pickup" }, n => Logged("audio start: " + n));
        for (int i = 0; i < 2; i++)
        {
            Host.Press(KeyCode.W);
            Run(0.1f);
        }
        // The "muted" tag comes from the N press above, and the pitch has gone up over two
        // presses.
        Assert.True(Logged("audio start: Coin (volume 1.00, pitch 1.10, muted)"));
        Assert.Equal("W: Pitch sfx (2)", label("W").text);
        Run(1f);
        Assert.Equal("W: Pitch sfx (0)", label("W").text);
        // Clearing the log first means the scene line from the first load can't satisfy the reload
        // checks.
        Host.Lines.Clear();
        Host.Press(KeyCode.R);
        Run(0.2f);
        // The reload must come after 0.2 s but by 0.4 s.
        Assert.False(Logged("scene: ExampleAudio"));
        Run(0.2f);
        Assert.True(Logged("scene: ExampleAudio"));
    }

    [Fact]
    public void ExampleUiFadesInAndShowsTheNotice()
    {
        Host.Load("ExampleUI");
        Run(0.1f);
        Assert.False(Gone(BScreenFade.Instance));
        Run(1.5f);
        Assert.True(Gone(BScreenFade.Instance));
        Host.Press(KeyCode.A);
        Run(0.05f);
        Assert.True(Logged("text: Title: \"Are you sure\"") && Logged("text: Body: \"This is a body"));
    }
}

/*
 * Keyboard-driven audio demo: each frame it shows mute states, toggles music and SFX mutes, plays
 * effects and reloads scene 0 after a fade to black. Music is built from two-layer wrappers, a
 * looping track delayed to start partway through a one-shot intro. E starts the first set when no
 * music with ID 0 or 3 exists, and crossfades to the second set while the first is playing. A
 * coroutine resets the pitch counter after a second without W presses.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BExampleAudio : MonoBehaviour
{
    private const string e_text_Regular = "E: Play beach music - with intro";
    private const string e_text_Fade = "E: Cross Fade to Junkyard";
    private const string music_mute = "M: Music Muted? {0}";
    private const string sfx_mute = "N: SFX Muted? {0}";
    /// <summary>
    /// Fraction of the intro length the loop waits before starting, so a 10 s intro delays the loop
    /// by about 6.36 s.
    /// </summary>
    private const double beachIntroPercent = 0.6363636364;
    private const float junkyardIntroPercent = 0.7647059f;

    /// <summary>
    /// Each wrapper groups layers so they play, stop and crossfade together: aw holds the first
    /// set, aw2 the second.
    /// </summary>
    private readonly BAudioManager.MultiSourceAudioWrapper aw = new BAudioManager.MultiSourceAudioWrapper();
    private readonly BAudioManager.MultiSourceAudioWrapper aw2 = new BAudioManager.MultiSourceAudioWrapper();

    private Coroutine pitchCooldownRoutine;
    [Header("TMPro Refs")]
    [SerializeField] private TextMeshProUGUI A;
    [SerializeField] private TextMeshProUGUI D;
    [SerializeField] private TextMeshProUGUI E;
    [SerializeField] private TextMeshProUGUI F;
    [Header("Audio Refs")]
    [SerializeField] private AudioClip song;
    [SerializeField] private AudioClip songIntro;
    [SerializeField] private AudioClip song2;
    [SerializeField] private AudioClip song2Intro;
    [SerializeField] private AudioClip[] sfxs;
    [SerializeField] private AudioClip coin;
    private bool playingBeach;
    private int pitchCount;
    private static System.Action dr;
    [SerializeField] private TextMeshProUGUI M;
    [SerializeField] private TextMeshProUGUI N;
    [SerializeField] private TextMeshProUGUI S;

    [SerializeField] private TextMeshProUGUI W;

    private void Start()
    {
        W.text = $"W: Pitch sfx ({pitchCount})";
        BScreenFade.StartFadeToClear(0.25f, false);
        E.enabled = true;
    }

    private void Update()
    {
        M.text = string.Format(music_mute, BAudioManager.MusicMuted);
        N.text = string.Format(sfx_mute, BAudioManager.SfxMuted);
        if (Input.GetKeyDown(KeyCode.M)) BAudioManager.MuteAudio(AudioType.Music, !BAudioManager.MusicMuted);
        if (Input.GetKeyDown(KeyCode.N)) BAudioManager.MuteAudio(AudioType.Sfx, !BAudioManager.SfxMuted);
        if (Input.GetKeyDown(KeyCode.A))
        {
            BAudioManager.CreateAndPlaySfx(sfxs.RandomElement());
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            BScreenFade.StartFadeToBlack(0.25f, false, () => SceneManager.LoadScene(0));
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            // Pitch is computed from the count before it increments, so the first, second and
            // third presses play at 1.0, 1.1 and 1.2.
            BAudioManager.CreateAndPlaySfx(coin, _pitch: 1f + pitchCount * 0.1f);
            pitchCount++;
            W.text = $"W: Pitch sfx ({pitchCount})";
            // Restarting the cooldown means the count resets only after a full second with no W
            // press.
            Utilities.SafeStopCoroutine(this, ref pitchCooldownRoutine);
            pitchCooldownRoutine = StartCoroutine(cooldownPitch());
        }
        else
        {
            // Reached only when A, R and W were not pressed this frame; IDs 0 and 3 are the
            // looping layers of each set.
            BAudioManager.SingleSourceAudioWrapper beachMusic = BAudioManager.GetMusic(0);
            BAudioManager.SingleSourceAudioWrapper junkyardMusic = BAudioManager.GetMusic(3);
            if (beachMusic == null && junkyardMusic == null)
            {
                F.enabled = false;
                D.enabled = false;
                E.text = e_text_Regular;
                if (Input.GetKeyDown(KeyCode.E))
                {
                    // The loop gets ID 0 and a delay, and the intro gets ID 1 with looping off.
                    aw.AddLayer(BAudioManager.CreateMusic(0, song).SetDelay(songIntro.length * beachIntroPercent));
                    aw.AddLayer(BAudioManager.CreateMusic(1, songIntro).SetLoop(false));
                    playingBeach = true;
                    aw.Play();
                }
            }
            else
            {
                F.enabled = true;
                D.enabled = true;
                E.text = e_text_Fade;
                if (Input.GetKeyDown(KeyCode.E))
                {
                    // Only a running first set can crossfade, so E does nothing once the second
                    // set has taken over.
                    if (playingBeach)
                    {
                        aw2.AddLayer(BAudioManager.CreateMusic(3, song2).SetDelay(song2Intro.length * junkyardIntroPercent));
                        aw2.AddLayer(BAudioManager.CreateMusic(4, song2Intro).SetLoop(false));
                        BAudioManager.CrossFade(aw, aw2);
                        playingBeach = false;
                        E.enabled = false;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.D))
                {
                    aw.Stop();
                    aw2.Stop();
                    E.enabled = true;
                }
                else if (Input.GetKeyDown(KeyCode.F))
                {
                    // The labels fade over 1.1 s, a little past the 1 s stop.
                    aw.Stop(1f);
                    aw2.Stop(1f);
                    F.DOFade(0f, 1.1f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        // A zero-length tween, completed at once, snaps alpha back to 1; both
                        // callbacks do this, so whichever finishes first restores the labels.
                        F.DOFade(1f, 0f).Kill(true);
                        D.DOFade(1f, 0f).Kill(true);
                        E.enabled = true;
                    });
                    D.DOFade(0f, 1.1f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        F.DOFade(1f, 0f).Kill(true);
                        D.DOFade(1f, 0f).Kill(true);
                        E.enabled = true;
                    });
                }
            }
        }
    }

    private IEnumerator cooldownPitch()
    {
        // After one second the handle is cleared and the count and label reset, so the next press
        // starts again at pitch 1.0.
        yield return new WaitForSeconds(1f);
        pitchCooldownRoutine = null;
        pitchCount = 0;
        W.text = $"W: Pitch sfx ({pitchCount})";
    }
}

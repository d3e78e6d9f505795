/*
 * Runs the title sequence as one coroutine. It fades in and blinks the start text until a press
 * arrives, then plays a static burst, each commercial clip between bursts of channel-change
 * static, and the host intro with music before loading the gameplay scene. The input script
 * reaches the running instance through the static field to report the press, which both relabels
 * the text and releases the blink loop.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class BIntroManager : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake and cleared in OnDestroy, and OnStartPressed needs it to point at a
    /// live manager.
    /// </summary>
    private static BIntroManager instance;

    [SerializeField]
    private GameObject startTextObject;

    [SerializeField]
    private GameObject staticGroup;

    [SerializeField]
    private AudioClip staticLoopSound;
    [SerializeField]
    private AudioClip channelChangeSound;

    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private AudioSource videoAS;

    [SerializeField]
    private VideoClip[] commericials;

    [SerializeField]
    private GameObject mcIntro;

    [SerializeField]
    private GameObject[] mcs;

    [SerializeField]
    private AudioClip music;

    private const float initialFadeInTime = 1.5f;
    private const float initialStaticHangTime = 2f;
    private const float commercialHangTime = 1f;
    private const float quickStaticHangTime = 0.5f;

    private bool fadeInFinished = false;
    private bool playerPressedStart = false;

    private void Awake()
    {
        instance = this;
    }

    private IEnumerator Start()
    {
        // The first fade uses the short static hang time, and its callback sets the flag that the
        // next loop polls.
        BScreenFade.StartFadeToClear(quickStaticHangTime, false, () => fadeInFinished = true);

        while (!fadeInFinished)
        {
            yield return null;
        }

        // Wait for player input
        while (!playerPressedStart)
        {
            yield return new WaitForSeconds(0.75f);
            startTextObject.SetActive(false);
            yield return new WaitForSeconds(0.75f);
            startTextObject.SetActive(true);
        }
        // Hiding the text's parent takes the whole start prompt off screen.
        startTextObject.transform.parent.gameObject.SetActive(false);
        BScreenFade.StartFadeToBlack(0.3f);
        yield return new WaitForSeconds(1f);

        // Otherwise, do the static fade-in/out thang
        staticGroup.SetActive(true);
        BScreenFade.StartFadeToClear(initialFadeInTime);
        // The static starts silent and rises to 0.2 over 3 s, then stops after 3.5 s.
        var staticWrapper = BAudioManager.CreateSfx(staticLoopSound).SetLoop(true).SetVolume(0f).Play();
        staticWrapper.FadeToVolume(0.2f, 3f);
        yield return new WaitForSeconds(3.5f);
        staticWrapper.Stop();

        // Next start showing commercials
        for (int i = 0; i < commericials.Length; i++)
        {
            videoPlayer.Stop();
            staticGroup.SetActive(true);
            BAudioManager.CreateAndPlaySfx(channelChangeSound, 0.15f);
            // The static shows for 45% of the channel-change sound before the cut to the clip, for
            // example 0.9 s of a 2 s sound.
            yield return new WaitForSeconds(channelChangeSound.length * 0.45f);

            // Show commercial
            staticGroup.SetActive(false);
            videoPlayer.clip = commericials[i];
            videoPlayer.EnableAudioTrack(0, true);
            videoPlayer.SetTargetAudioSource(0, videoAS);
            videoPlayer.Play();
            // Clips after the third keep the volume left from the one before.
            switch (i)
            {
                case 0:
                    videoAS.volume = 1f;
                    break;
                case 1:
                    videoAS.volume = 0.5f;
                    break;
                case 2:
                    videoAS.volume = 0.2f;
                    break;
            }
            videoAS.Play();
            // The wait lasts the clip's full length, so the next channel change starts as this
            // clip ends.
            yield return new WaitForSeconds((float)videoPlayer.clip.length);
        }
        staticGroup.SetActive(false);

        // Play intro sound
        mcIntro.SetActive(true);
        BAudioManager.CreateAndPlayMusic(0, music, 0.5f);
        yield return new WaitForSeconds(3f);

        // Transition to main scene
        SceneManager.LoadScene("Gameplay");
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static void OnStartPressed()
    {
        // This requires a live manager in the scene, since the instance is used directly.
        instance.startTextObject.GetComponent<TextMeshProUGUI>().text = "TV: ON";
        instance.playerPressedStart = true;
    }
}

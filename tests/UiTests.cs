/*
 * Tests the screen fade, the notice overlay, the camera shake and the Spine alpha tween directly,
 * without loading a scene. The fade tests set Time.timeScale to 0, so the fades must still move
 * forward on Run's simulated time. backing and textAlpha look up BScreenFade.Instance on every
 * read, so they follow whichever fade object exists at that moment.
 */
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : World
{
    static Image backing => BScreenFade.Instance.GetComponent<Image>();
    static float textAlpha => BScreenFade.Instance.GetComponentInChildren<TextMeshProUGUI>().color.a;

    [Fact]
    public void FadeToClearHoldsBlackThenClearsAndRemovesItsCanvas()
    {
        Time.timeScale = 0f;
        bool called = false;
        BScreenFade.StartFadeToClear(1f, false, () => called = true);
        // The image is kept in a local so Gone can check it after the fade object is destroyed.
        Image image = backing;
        // In a 1 s fade, the backing stays fully black and blocks clicks through 0.45 s. It is
        // partly clear by 1.05 s and fully clear by 1.55 s, with the callback run and the object
        // gone.
        Run(0.45f);
        Assert.Equal(1f, image.color.a);
        Assert.True(image.raycastTarget);
        Run(0.6f);
        Assert.InRange(image.color.a, 0.01f, 0.99f);
        Run(0.5f);
        Assert.Equal(0f, image.color.a);
        Assert.False(image.raycastTarget);
        Assert.True(called);
        Assert.True(Gone(image) && Gone(BScreenFade.Instance));
    }

    [Fact]
    public void FadeToBlackCallsBackAtItsPercentWithLoadingText()
    {
        Time.timeScale = 0f;
        bool called = false;
        // The last argument makes the callback fire between 0.45 s and 0.55 s, halfway through the
        // 1 s fade.
        BScreenFade.StartFadeToBlack(1f, false, () => called = true, 0.5f);
        Run(0.45f);
        Assert.False(called);
        Run(0.1f);
        Assert.True(called);
        Assert.InRange(backing.color.a, 0.01f, 0.99f);
        Run(0.5f);
        Assert.Equal(1f, backing.color.a);

        // The callback records whether the text was fully shown when it fired.
        BScreenFade.StartFadeToBlack(0.5f, true, () => called = textAlpha == 1f);
        Run(0.6f);
        Assert.InRange(textAlpha, 0.01f, 0.99f);
        Run(0.2f);
        Assert.True(called);
        // With the text, the text clears first while the backing stays black, and then the backing
        // clears. Unlike the first test, the fade object still exists afterward.
        BScreenFade.StartFadeToClear(0.5f, true);
        Run(0.6f);
        Assert.Equal(1f, backing.color.a);
        Run(0.2f);
        Assert.Equal(0f, textAlpha);
        Run(0.6f);
        Assert.Equal(0f, backing.color.a);
        Assert.False(Gone(BScreenFade.Instance));

        called = false;
        BScreenFade.StartFadeToBlack(0.5f, false, () => called = true);
        Run(0.1f);
        // Stopping at 0.1 s keeps the callback from ever firing.
        BScreenFade.StopAllFades();
        Run(1f);
        Assert.False(called);
        BScreenFade.FadeToScene("ExampleUI", false, 0.3f);
        Run(0.25f);
        Assert.False(Logged("scene: ExampleUI"));
        Run(0.1f);
        Assert.True(Logged("scene: ExampleUI"));
    }

    [Fact]
    public void NoticeOverlayShowsItsTextsAndOkClosesIt()
    {
        var overlay = BGenericConfirmOverlay.SpawnNoticeOverlay("Are you sure", "Body");
        Assert.Equal("Are you sure", overlay.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Body", overlay.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        overlay.GetComponentInChildren<Button>().onClick.Invoke();
        // One step is needed before the closed overlay counts as destroyed.
        Host.Step(0.01f);
        Assert.True(Gone(overlay));
    }

    [Fact]
    public void CameraShakesByScreenScaleAndComesBackToRest()
    {
        Screen.height = 500;
        var camera = Make("Camera", 10f, 20f).AddComponent<BCameraShake>();
        // Samples at 60 steps a second and returns the largest offset on either axis from the rest
        // point (10, 20).
        float widest(float _seconds)
        {
            float max = 0f;
            for (float t = 0f; t < _seconds; t += 1f / 60f)
            {
                Host.Step(1f / 60f);
                max = Mathf.Max(max, Mathf.Max(Mathf.Abs(camera.transform.position.x - 10f), Mathf.Abs(camera.transform.position.y - 20f)));
            }
            return max;
        }
        camera.SmallShake();
        Assert.InRange(widest(0.1f), 0.1f, 15f);
        Run(0.1f);
        Assert.Equal(new Vector3(10f, 20f, 0f), camera.transform.position);
        camera.BigShake();
        Assert.InRange(widest(0.2f), 40f, 250f);
        camera.MediumShake();
        Assert.InRange(widest(0.1f), 0.1f, 35f);
        Run(0.2f);
        Assert.Equal(new Vector3(10f, 20f, 0f), camera.transform.position);
        // The shake vector only has a y part, so x must stay at rest.
        camera.CustomShake(new Vector3(0f, 4f, 0f), 0.2f);
        Assert.InRange(widest(0.1f), 0.01f, 4f);
        Assert.Equal(10f, camera.transform.position.x);
    }

    [Fact]
    public void SkeletonFadeTweensAlphaWithLoops()
    {
        var skeleton = Make("Spine").AddComponent<SkeletonRenderer>();
        // Two yoyo loops of 0.5 s go down and back up, so alpha is partial at 0.25 s and 0.65 s
        // and back to 1 by 1.05 s.
        skeleton.DOFade(0f, 0.5f, 2, LoopType.Yoyo);
        Run(0.25f);
        Assert.InRange(skeleton.skeleton.A, 0.01f, 0.99f);
        Run(0.4f);
        Assert.InRange(skeleton.skeleton.A, 0.01f, 0.99f);
        Run(0.4f);
        Assert.Equal(1f, skeleton.skeleton.A);
        var endless = Make("Spine").AddComponent<SkeletonRenderer>();
        endless.DOFade(0f, 0.5f, -1, LoopType.Restart);
        // With endless restarts, 2.1 s is 4.2 loops, which leaves the fade 0.1 s into a loop and
        // still partial.
        Run(2.1f);
        Assert.InRange(endless.skeleton.A, 0.01f, 0.99f);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This class allows other scripts to create a singleton object for a fade script, to fade to black and clear from black at will.
/// </summary>
public class BScreenFade : BBaseUI
{
    /// <summary>
    /// The instance.
    /// </summary>
    public static BScreenFade Instance { get; private set; }

    /// <summary>
    /// The canvas.
    /// </summary>
    [SerializeField]
    private Canvas canvas;

    /// <summary>
    /// The backing.
    /// </summary>
    [SerializeField]
    private Image backing;

    /// <summary>
    /// The loading text.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI loadingText;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Creates the instance locally.
    /// </summary>
    /// <returns>The object.</returns>
    private static BScreenFade createInstance()
    {
        // The component sits on a child of the spawned prefab, so finishFade destroys its parent
        // to remove the whole canvas.
        return Instantiate((GameObject)Resources.Load("Prefabs/UI/FadeCanvas")).GetComponentInChildren<BScreenFade>();
    }

    /// <summary>
    /// Fades the screen to black and loads the given scene once the fade has finished.
    /// </summary>
    /// <param name="_scene">Scene to load.</param>
    /// <param name="_showLoadingText">If set to <c>true</c> show the loading text.</param>
    /// <param name="_fadeTime">Fade time.</param>
    public static void FadeToScene(string _scene, bool _showLoadingText, float _fadeTime = 1)
    {
        // With the default _percentCall of 1, the scene loads only after the screen is fully black
        // and any loading text has faded in.
        StartFadeToBlack(_fadeTime, _showLoadingText, delegate{ SceneManager.LoadScene(_scene); });
    }

    /// <summary>
    /// Brings the screen to black, but also calls a singleton fade canvas to do this.
    /// Can take an action invoked when the scene has finished faded to black.
    /// </summary>
    /// <returns>The coroutine.</returns>
    /// <param name="_time">Time.</param>
    /// <param name="_onEnd">On end.</param>
    public static Coroutine StartFadeToBlack(float _time, bool _showLoadingText = false, Action _onEnd = null, float _percentCall = 1)
    {
        // Starting a new fade to black stops any fade still running on the instance.
        if(Instance == null)
            Instance = createInstance();
        else
            Instance.StopAllCoroutines();

        return Instance.StartCoroutine(Instance.fadeHelper(0, 1, 0, _time, _onEnd, _percentCall, false, _showLoadingText));
    }

    /// <summary>
    /// Clears the screen from black, but also calls a singleton fade canvas to do this.
    /// Can take an action invoked when the scene has finished faded back to normal.
    /// </summary>
    /// <returns>The coroutine.</returns>
    /// <param name="_time">Time.</param>
    /// <param name="_onEnd">On end.</param>
    public static Coroutine StartFadeToClear(float _time, bool _showLoadingText = false, Action _onEnd = null, float _percentCall = 1)
    {
        // Only a canvas created by this call is destroyed after clearing; an existing one is kept
        // for reuse.
        bool isReferenced = true;
        if (Instance == null)
            Instance = createInstance();
        else
            isReferenced = false;

        // Input is unblocked before the caller's action runs.
        Action onEnd = () => { Instance.backing.raycastTarget = false; if(_onEnd != null) _onEnd(); };
        // The backing is held fully black for 0.5s before clearing starts.
        return Instance.StartCoroutine(Instance.fadeHelper(1, 0, 0.5f, _time, onEnd, _percentCall, isReferenced, _showLoadingText));
    }

    public static void StopAllFades()
    {
        if (Instance != null)
            Instance.StopAllCoroutines();
    }

    IEnumerator textFadeHelper(float _from, float _to)
    {
        if (loadingText != null)
        {
            // The zero-length tween is completed by Kill(true), which snaps alpha to _from and
            // fires OnComplete to start the 0.2s fade. SetUpdate(true) keeps both tweens running
            // while timeScale is 0.
            loadingText.DOFade(_from, 0).SetUpdate(true).OnComplete(() => loadingText.DOFade(_to, 0.2f).SetUpdate(true)).Kill(true);
            // Matches the 0.2s text tween so the caller resumes once it ends.
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    /// <summary>
    /// Helps fade the singleton fade screen in and out.
    /// </summary>
    /// <returns>null.</returns>
    /// <param name="_from">Starting alpha.</param>
    /// <param name="_to">Ending alpha.</param>
    /// <param name="_delay">Delay.</param>
    /// <param name="_time">Time.</param>
    /// <param name="_onEnd">Action on the end of the fade.</param>
    /// <param name="_destroy">If set to <c>true</c> delegate the destroy function.</param>
    IEnumerator fadeHelper(float _from, float _to, float _delay, float _time, Action _onEnd, float _percentCall, bool _destroy, bool _showLoadingText)
    {
        // If no one needs the loading text, just kill it, or else we'll be stuck on for a bit because of the tweening coroutine.
        if (!_showLoadingText && loadingText != null)
            loadingText.DOFade(0, 0).SetUpdate(true).Kill(true);

        // Clamp percent call between 0 and 1
        _percentCall = Mathf.Clamp01(_percentCall);

        // Block events crossing the fade.
        backing.raycastTarget = true;

        // Make sure we start at the right place.
        Color color = backing.color;
        color.a = _from;
        backing.color = color;
        // Realtime waits keep the fade working while gameplay is paused by timeScale.
        yield return new WaitForSecondsRealtime(_delay);

        // Fade the loading text out before clearing.
        if (Mathf.Approximately(0, _to) && _showLoadingText)
            yield return StartCoroutine(textFadeHelper(1, 0));

        // Main fade does it's thing.
        Tweener fadeMain = backing.DOFade(_to, _time).SetUpdate(true).SetEase(Ease.Linear);
        // Example: _time 1 and _percentCall 0.8 run _onEnd at 0.8s, then finishFade waits the last
        // 0.2s before ending the tween.
        yield return new WaitForSecondsRealtime(_time * _percentCall);

        // Fade the loading text in once the screen is black.
        if (Mathf.Approximately(1, _to) && _showLoadingText)
            yield return StartCoroutine(textFadeHelper(0, 1));

        // Call beginning 
        if (_onEnd != null)
            _onEnd();

        yield return StartCoroutine(finishFade(fadeMain, _time, _percentCall, _destroy));
    }

    /// <summary>
    /// Stalls finish just long enough so we don't kill the tween too early.
    /// </summary>
    /// <returns>null.</returns>
    /// <param name="_currentTween">Current tween.</param>
    /// <param name="_time">Time.</param>
    /// <param name="_percentCall">Percent call.</param>
    /// <param name="_destroy">If set to <c>true</c> destroy.</param>
    IEnumerator finishFade(Tweener _currentTween, float _time, float _percentCall, bool _destroy)
    {
        // With _percentCall at 1 the full fade has already elapsed.
        if (!Mathf.Approximately(1, _percentCall))
            yield return new WaitForSecondsRealtime(_time * (1 - _percentCall));

        // Kill(true) completes the tween, leaving the backing exactly at the target alpha.
        _currentTween.Kill(true);

        // If set to destroy, destroy the parent (we don't want the periphery spawns by the canvas anymore, but 
        // we may reference it again)
        if (_destroy && transform != null && transform.parent != null)
            Destroy(transform.parent.gameObject);
    }
}

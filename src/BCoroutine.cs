using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own, on a singleton made like BGameplaySleep's.
/// </summary>
public class BCoroutine : MonoBehaviour
{
    private static BCoroutine instance;
    public static BCoroutine Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SingletonScriptGenerator.Create<BCoroutine>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Runs the action after the delay, in scaled seconds.
    /// </summary>
    public static Coroutine WaitAndPerform(Action _action, float _delay)
    {
        return Instance.StartCoroutine(waitAndPerform(_action, _delay));
    }

    static IEnumerator waitAndPerform(Action _action, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _action();
    }
}

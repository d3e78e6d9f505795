using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGameplaySleep : MonoBehaviour
{
    private static BGameplaySleep instance;
    public static BGameplaySleep Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SingletonScriptGenerator.Create<BGameplaySleep>();
            }
            return instance;
        }
    }
     
    Coroutine sleepRoutine;

    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Sleeps the game for custom seconds. Can be called multiple times, 
    /// but it will not stack sleeps on itself. It must finish the previous 
    /// sleep operation before calling another one (calling another sleep
    /// before previous has finished it will ignore the new sleep).
    /// </summary>
    /// <param name="_seconds">Custom seconds to sleep for.</param>
    public void Sleep(float _seconds)
    {
        if(sleepRoutine == null)
        {
            sleepRoutine = StartCoroutine(waitForSleep(_seconds));
        }
    }

    public void SleepFrames(uint _frames)
    {
        if (sleepRoutine == null)
        {
            sleepRoutine = StartCoroutine(waitForSleepFrames(_frames));
        }
    }

    IEnumerator waitForSleep(float _seconds)
    {
        Time.timeScale = 0;
        // Realtime wait, since a scaled wait would never finish while timeScale is 0.
        yield return new WaitForSecondsRealtime(_seconds);
        Time.timeScale = 1;
        // Clearing the handle is what lets the next Sleep or SleepFrames call start.
        sleepRoutine = null;
    }

    IEnumerator waitForSleepFrames(uint _frames)
    {
        Time.timeScale = 0;
        // Frames keep updating at timeScale 0 and each yield holds one frame. With 0 frames the
        // pause starts and ends in the same frame.
        while (_frames > 0)
        {
            _frames--;
            yield return null;
        }
        Time.timeScale = 1;
        sleepRoutine = null;
    }
}

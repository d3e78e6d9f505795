/*
 * Keeps the game phase in a static field shared with other scripts. The intro phase lasts two
 * seconds after the scene starts, then gameplay runs until EndGame sets game over. The update loop
 * then starts a single three-second wait and reloads the gameplay scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BGameManager : MonoBehaviour
{
    public enum GameState
    {
        Intro,
        Gameplay,
        GameOver
    }

    public static GameState CurrentGameState = GameState.Intro;

    /// <summary>
    /// This keeps the restart coroutine from starting on every frame while the state stays at game
    /// over.
    /// </summary>
    private bool hasTriggeredEnd = false;

    private IEnumerator Start()
    {
        CurrentGameState = GameState.Intro;
        yield return new WaitForSeconds(2f);
        CurrentGameState = GameState.Gameplay;
    }

    private void Update()
    {
        // Check for game over
        if (!hasTriggeredEnd && CurrentGameState == GameState.GameOver)
        {
            hasTriggeredEnd = true;
            StartCoroutine(waitForRestart());
        }
    }

    public static void EndGame()
    {
        Debug.Log("You Won!");

        CurrentGameState = GameState.GameOver;
    }

    private IEnumerator waitForRestart()
    {
        yield return new WaitForSeconds(3f);

        SceneManager.LoadScene("Gameplay");
    }
}

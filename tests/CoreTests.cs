/*
 * Tests the core services: the round cycle of BGameManager, hit-stop in BGameplaySleep,
 * SingletonScriptGenerator, the BCoroutine helpers, and the persistent-object pair. Tests build
 * objects with Make or Host.Build, advance the simulated clock with Run or Host.Step, and check
 * console output with Logged. Any shared object a test renames or retags is put back at the end,
 * so later tests find the usual manager.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : World
{
    [Fact]
    public void GameRoundEndsAndRestarts()
    {
        Host.Build(() => Make("Game").AddComponent<BGameManager>());
        // The intro lasts about 2 s: the state is still Intro at 1.9 s and Gameplay at 2.1 s.
        // After EndGame the scene reloads between 2.9 s and 3.1 s, and the new intro again ends
        // within 2.1 s.
        Run(1.9f);
        Assert.Equal(BGameManager.GameState.Intro, BGameManager.CurrentGameState);
        Run(0.2f);
        Assert.Equal(BGameManager.GameState.Gameplay, BGameManager.CurrentGameState);
        BGameManager.EndGame();
        Assert.True(Logged("You Won!"));
        Assert.Equal(BGameManager.GameState.GameOver, BGameManager.CurrentGameState);
        Run(2.9f);
        Assert.False(Logged("scene: Gameplay"));
        Run(0.2f);
        Assert.True(Logged("scene: Gameplay"));
        Assert.Equal(BGameManager.GameState.Intro, BGameManager.CurrentGameState);
        Run(2.1f);
        Assert.Equal(BGameManager.GameState.Gameplay, BGameManager.CurrentGameState);
    }

    [Fact]
    public void HitStopHoldsTimeForSecondsOrFrames()
    {
        BGameplaySleep.Instance.Sleep(0.5f);
        // Requests made during a sleep do not lengthen it. Time runs again by 0.55 s although 5 s
        // and 100 frames were asked for.
        BGameplaySleep.Instance.Sleep(5f);
        BGameplaySleep.Instance.SleepFrames(100);
        Assert.Equal(0f, Time.timeScale);
        Run(0.45f);
        Assert.Equal(0f, Time.timeScale);
        Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        // A three-frame sleep holds time through two steps and lets go on the third.
        BGameplaySleep.Instance.SleepFrames(3);
        Host.Step(0.01f);
        Host.Step(0.01f);
        Assert.Equal(0f, Time.timeScale);
        Host.Step(0.01f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SingletonGeneratorMakesTheManagerOnceAndReusesIt()
    {
        var manager = GameObject.FindWithTag("GameManager");
        // With the tag taken off, Create finds no GameManager object and makes one. A second
        // Create returns the same sorter and logs the duplicate. Create for another type is put on
        // that same object.
        manager.tag = "Untagged";
        var sorter = SingletonScriptGenerator.Create<BLevelSorter>();
        Assert.NotSame(manager, sorter.gameObject);
        Assert.True(sorter.CompareTag("GameManager"));
        Assert.Same(sorter, SingletonScriptGenerator.Create<BLevelSorter>());
        Assert.True(Logged("Can't have two instances of BLevelSorter"));
        Assert.Same(sorter.gameObject, SingletonScriptGenerator.Create<Camera>().gameObject);
        manager.tag = "GameManager";
        Object.Destroy(sorter.gameObject);
    }

    [Fact]
    public void CoroutinesRunLaterAndStopSafely()
    {
        bool done = false;
        BCoroutine.WaitAndPerform(() => done = true, 0.5f);
        Run(0.45f);
        Assert.False(done);
        Run(0.1f);
        Assert.True(done);

        int ticks = 0;
        IEnumerator tick() { while (true) { ticks++; yield return null; } }
        var owner = Make("Owner").AddComponent<BLevelSorter>();
        Coroutine routine = owner.StartCoroutine(tick());
        Run(0.05f);
        // SafeStopCoroutine nulls the reference, and a second call on the null reference does
        // nothing. The tick count stays fixed after the stop.
        owner.SafeStopCoroutine(ref routine);
        int seen = ticks;
        Assert.Null(routine);
        Run(0.05f);
        owner.SafeStopCoroutine(ref routine);
        Assert.Equal(seen, ticks);
    }

    [Fact]
    public void FirstPersistentObjectSurvivesAndLaterTwinIsDestroyed()
    {
        var first = Make("Keeper").AddComponent<BPersistentGameObject>();
        Run(0.05f);
        var twin = Make("Keeper").AddComponent<BPersistentGameObject>();
        // The twin lasts its first frame and is destroyed on the next. The first object then
        // survives a scene load.
        Assert.False(Gone(twin));
        Run(0.05f);
        Assert.True(Gone(twin));
        Host.Load("ExampleUI");
        Assert.False(Gone(first));
        Object.Destroy(first.gameObject);
        Host.Step(0.01f);
    }

    [Fact]
    public void MakerSpawnsTheManagerOnlyWhenNoneIsThere()
    {
        var existing = Object.FindObjectsOfType<BPersistentGameObject>().Single(p => p.name == "GameManager(Clone)");
        // The existing manager is renamed so that the Maker finds none and spawns one. After
        // Clear, a new Maker finds that spawned copy, adds no second one and removes itself.
        existing.name = "Earlier";
        Host.Build(() => Make("Maker").AddComponent<BPersistentGameObjectMaker>().NameToCheck = "GameManager");
        var spawned = Object.FindObjectsOfType<BPersistentGameObject>().Single(p => p.name == "GameManager(Clone)");
        Host.Clear();
        Host.Build(() => Make("Maker").AddComponent<BPersistentGameObjectMaker>().NameToCheck = "GameManager");
        Host.Step(0.01f);
        Assert.Single(Object.FindObjectsOfType<BPersistentGameObject>(), p => p.name == "GameManager(Clone)");
        Assert.Empty(Object.FindObjectsOfType<BPersistentGameObjectMaker>());
        Object.Destroy(spawned.gameObject);
        existing.name = "GameManager(Clone)";
        Host.Step(0.01f);
    }
}

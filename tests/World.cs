global using static Scenes;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as after a scene load in a running game: the GameManager the intro's maker
/// spawns is there, no music plays and nothing is muted.
/// </summary>
public abstract class World
{
    protected World()
    {
        Scenes.Register();
        Host.Clear();
        Time.timeScale = 1f;
        Screen.width = 1920;
        Screen.height = 1080;
        Host.Build(() => new GameObject("Maker").AddComponent<BPersistentGameObjectMaker>().NameToCheck = "GameManager");
        for (int i = 0; i < 8; i++) BAudioManager.GetMusic(i)?.Stop();
        BAudioManager.MuteAudio(AudioType.Music, false);
        BAudioManager.MuteAudio(AudioType.Sfx, false);
        Host.Step(0.001f);
        Host.Lines.Clear();
    }

    protected static void Run(float _seconds) => Host.Run(_seconds);
    protected static bool Logged(string _text) => Host.Lines.Any(l => l.Contains(_text));
    protected static bool Gone(Object _obj) => _obj == null;

    protected static T Find<T>(string _name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == _name);
}

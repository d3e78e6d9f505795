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

    protected static GameObject Make(string _name, float _x = 0f, float _y = 0f, Transform _parent = null)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent);
        go.transform.position = new Vector3(_x, _y, 0f);
        return go;
    }

    /// <summary>A body with a box collider of the given size (none at 0).</summary>
    protected static Rigidbody2D Body(string _name, float _x, float _size)
    {
        var go = Make(_name, _x);
        if (_size > 0f) go.AddComponent<BoxCollider2D>().size = new Vector2(_size, _size);
        return go.AddComponent<Rigidbody2D>();
    }

    /// <summary>A trigger child of the given script under the parent.</summary>
    protected static void Trigger<T>(Component _parent) where T : Component
    {
        var child = Make(_parent.name + " Trigger", _parent.transform.position.x, 0f, _parent.transform);
        child.AddComponent<BoxCollider2D>().isTrigger = true;
        child.AddComponent<T>();
    }

    protected static T Find<T>(string _name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == _name);
}

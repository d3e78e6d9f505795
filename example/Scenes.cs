using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The four scenes, built in code the way the scene files would hold them (the host's part), with
/// blank placeholder clips; Register also registers the OUYA device manager, as InControl would.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        InputManager.AddDeviceManager<OuyaEverywhereDeviceManager>();
        Host.RegisterScene("ExampleAudio", exampleAudio);
        Host.RegisterScene("ExampleUI", () => Make("Example UI").AddComponent<BExampleUI>());
        Host.RegisterScene("Intro", intro);
        Host.RegisterScene("Gameplay", gameplay);
    }

    public static AudioClip Clip(string _name, float _seconds) => AudioClip.Create(_name, (int)(_seconds * 44100), 1, 44100, false);

    public static GameObject Make(string _name, float _x = 0f, float _y = 0f, Transform _parent = null)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent);
        go.transform.localPosition = new Vector3(_x, _y, 0f);
        return go;
    }

    static TextMeshProUGUI text(string _name, string _text, Transform _parent = null)
    {
        var label = Make(_name, _parent: _parent).AddComponent<TextMeshProUGUI>();
        label.text = _text;
        return label;
    }

    static void intro()
    {
        Make("GameManager Maker").AddComponent<BPersistentGameObjectMaker>().NameToCheck = "GameManager";
        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        var startText = text("Start Text", "PRESS START", Make("Start Prompt", _parent: canvas.transform).transform);
        var staticGroup = Make("Static", _parent: canvas.transform);
        staticGroup.SetActive(false);
        var tv = Make("TV");
        var mcIntro = Make("MC Intro");
        mcIntro.SetActive(false);
        Make("Intro Manager").AddComponent<BIntroManager>()
            .Set("startTextObject", startText.gameObject).Set("staticGroup", staticGroup)
            .Set("staticLoopSound", Clip("Static Loop", 2f)).Set("channelChangeSound", Clip("Channel Change", 1f))
            .Set("videoPlayer", tv.AddComponent<VideoPlayer>()).Set("videoAS", tv.AddComponent<AudioSource>())
            .Set("commericials", new[] { VideoClip.Create("Commercial 1", 3), VideoClip.Create("Commercial 2", 2), VideoClip.Create("Commercial 3", 2) })
            .Set("mcIntro", mcIntro).Set("mcs", new[] { Make("MC", _parent: mcIntro.transform) }).Set("music", Clip("Intro Music", 30f))
            .gameObject.AddComponent<BIntroInput>();
    }

    /// <summary>A body with a square box collider of the given size (none at 0).</summary>
    public static Rigidbody2D Body(string _name, float _x, float _size)
    {
        var go = Make(_name, _x);
        if (_size > 0f) go.AddComponent<BoxCollider2D>().size = new Vector2(_size, _size);
        return go.AddComponent<Rigidbody2D>();
    }

    static BBaseObject breakable(string _name, float _x, GameObject _explosion = null, float _size = 50f)
    {
        return Body(_name, _x, _size).gameObject.AddComponent<BBaseObject>().Set("bumpSounds", new[] { Clip(_name + " Bump", 0.3f) }).Set("explodeSounds", new[] { Clip(_name + " Explode", 0.8f) })
            .Set("volume", 1f).Set("explodePrefab", _explosion).Set("canExplodeOnBeingHit", _explosion != null);
    }

    /// <summary>A trigger child under the parent, with the given script.</summary>
    public static void Trigger<T>(Component _parent) where T : Component
    {
        var child = Make(_parent.name + " Trigger", _parent: _parent.transform);
        var box = child.AddComponent<BoxCollider2D>();
        box.size = new Vector2(50f, 50f);
        box.isTrigger = true;
        child.AddComponent<T>();
    }

    static void gameplay()
    {
        Make("Game Manager").AddComponent<BGameManager>();
        var dad = Body("Dad", 0f, 100f).gameObject;
        dad.tag = "Player";
        dad.AddComponent<BPlayerInput>();
        Make("Dad Sprite", _parent: dad.transform).AddComponent<BDadFlipper>();
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<BCameraSimpleFollow>();
        camera.AddComponent<BCameraShake>();
        var explosion = Make("Explosion", 0f, -5000f);
        breakable("Box", 300f);
        breakable("Crate", 700f);
        breakable("Vase", 1100f, explosion);
        Trigger<BPassthroughTrigger>(breakable("Plant", 1500f, null, 0f));
        Trigger<BPassthroughHingeTrigger>(Body("Door", 1900f, 0f));
        var level = Make("Level");
        level.AddComponent<BLevelSorter>();
        for (int i = 0; i < 3; i++)
        {
            var prop = Make("Prop " + i, 400f * i, 200f * i, level.transform).AddComponent<MeshRenderer>();
            prop.sortingLayerName = "Foreground";
        }
    }

    static void exampleAudio()
    {
        var ui = Make("Canvas").transform;
        var example = Make("Example Audio").AddComponent<BExampleAudio>();
        foreach (var (field, label) in new[] { ("A", "A: Play random sfx"), ("D", "D: Stop music"), ("E", ""), ("F", "F: Fade out music"),
            ("M", ""), ("N", ""), ("S", "R: Reload scene"), ("W", "") })
            example.Set(field, text(field, label, ui));
        example.Set("song", Clip("Beach", 20f)).Set("songIntro", Clip("Beach Intro", 11f)).Set("song2", Clip("Junkyard", 20f))
            .Set("song2Intro", Clip("Junkyard Intro", 8.5f)).Set("coin", Clip("Coin", 0.4f))
            .Set("sfxs", new[] { Clip("Jump", 0.3f), Clip("Hit", 0.2f), Clip("Pickup", 0.5f) });
    }
}

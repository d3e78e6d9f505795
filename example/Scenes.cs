using TMPro;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The four scenes, built in code the way the scene files would hold them (the host's part), with
/// blank placeholder clips.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("ExampleAudio", exampleAudio);
        Host.RegisterScene("ExampleUI", () => make("Example UI").AddComponent<BExampleUI>());
        Host.RegisterScene("Intro", intro);
        Host.RegisterScene("Gameplay", gameplay);
    }

    public static AudioClip Clip(string _name, float _seconds) => AudioClip.Create(_name, (int)(_seconds * 44100), 1, 44100, false);

    static GameObject make(string _name, Transform _parent = null, float _x = 0f, float _y = 0f)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent);
        go.transform.localPosition = new Vector3(_x, _y, 0f);
        return go;
    }

    static TextMeshProUGUI text(string _name, string _text, Transform _parent = null)
    {
        var label = make(_name, _parent).AddComponent<TextMeshProUGUI>();
        label.text = _text;
        return label;
    }

    static void intro()
    {
        make("GameManager Maker").AddComponent<BPersistentGameObjectMaker>().NameToCheck = "GameManager";
        var canvas = make("Canvas");
        canvas.AddComponent<Canvas>();
        var startText = text("Start Text", "PRESS START", make("Start Prompt", canvas.transform).transform);
        var staticGroup = make("Static", canvas.transform);
        staticGroup.SetActive(false);
        var tv = make("TV");
        var mcIntro = make("MC Intro");
        mcIntro.SetActive(false);
        make("Intro Manager").AddComponent<BIntroManager>()
            .Set("startTextObject", startText.gameObject).Set("staticGroup", staticGroup)
            .Set("staticLoopSound", Clip("Static Loop", 2f)).Set("channelChangeSound", Clip("Channel Change", 1f))
            .Set("videoPlayer", tv.AddComponent<VideoPlayer>()).Set("videoAS", tv.AddComponent<AudioSource>())
            .Set("commericials", new[] { VideoClip.Create("Commercial 1", 3), VideoClip.Create("Commercial 2", 2), VideoClip.Create("Commercial 3", 2) })
            .Set("mcIntro", mcIntro).Set("mcs", new[] { make("MC", mcIntro.transform) }).Set("music", Clip("Intro Music", 30f))
            .gameObject.AddComponent<BIntroInput>();
    }

    static GameObject body(string _name, float _x, float _y, float _size, Transform _parent = null)
    {
        var go = make(_name, _parent, _x, _y);
        go.AddComponent<Rigidbody2D>();
        if (_size > 0f) go.AddComponent<BoxCollider2D>().size = new Vector2(_size, _size);
        return go;
    }

    static GameObject breakable(string _name, float _x, GameObject _explosion = null, float _size = 50f)
    {
        var go = body(_name, _x, 0f, _size);
        go.AddComponent<BBaseObject>().Set("bumpSounds", new[] { Clip(_name + " Bump", 0.3f) }).Set("explodeSounds", new[] { Clip(_name + " Explode", 0.8f) })
            .Set("volume", 1f).Set("explodePrefab", _explosion).Set("canExplodeOnBeingHit", _explosion != null);
        return go;
    }

    static void trigger<T>(GameObject _parent) where T : Component
    {
        var child = make(_parent.name + " Trigger", _parent.transform);
        var box = child.AddComponent<BoxCollider2D>();
        box.size = new Vector2(50f, 50f);
        box.isTrigger = true;
        child.AddComponent<T>();
    }

    static void gameplay()
    {
        make("Game Manager").AddComponent<BGameManager>();
        var dad = body("Dad", 0f, 0f, 100f);
        dad.tag = "Player";
        dad.AddComponent<BPlayerInput>();
        make("Dad Sprite", dad.transform).AddComponent<BDadFlipper>();
        var camera = make("Main Camera", null, 0f, 0f);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<BCameraSimpleFollow>();
        camera.AddComponent<BCameraShake>();
        var explosion = make("Explosion", null, 0f, -5000f);
        breakable("Box", 300f);
        breakable("Crate", 700f);
        breakable("Vase", 1100f, explosion);
        trigger<BPassthroughTrigger>(breakable("Plant", 1500f, null, 0f));
        trigger<BPassthroughHingeTrigger>(body("Door", 1900f, 0f, 0f));
        var level = make("Level");
        level.AddComponent<BLevelSorter>();
        for (int i = 0; i < 3; i++)
        {
            var prop = make("Prop " + i, level.transform, 400f * i, 200f * i).AddComponent<MeshRenderer>();
            prop.sortingLayerName = "Foreground";
        }
    }

    static void exampleAudio()
    {
        var ui = make("Canvas").transform;
        var example = make("Example Audio").AddComponent<BExampleAudio>();
        foreach (var (field, label) in new[] { ("A", "A: Play random sfx"), ("D", "D: Stop music"), ("E", ""), ("F", "F: Fade out music"),
            ("M", ""), ("N", ""), ("S", "R: Reload scene"), ("W", "") })
            example.Set(field, text(field, label, ui));
        example.Set("song", Clip("Beach", 20f)).Set("songIntro", Clip("Beach Intro", 11f)).Set("song2", Clip("Junkyard", 20f))
            .Set("song2Intro", Clip("Junkyard Intro", 8.5f)).Set("coin", Clip("Coin", 0.4f))
            .Set("sfxs", new[] { Clip("Jump", 0.3f), Clip("Hit", 0.2f), Clip("Pickup", 0.5f) });
    }
}

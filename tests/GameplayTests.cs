/*
 * Drives gameplay scripts through the simulated physics, input and clock. It covers player pushing
 * and pausing, sprite facing, camera follow, launching, breaking and speed capping of objects,
 * passthrough triggers, sort ordering and boxes around level bounds. The dad and thing helpers
 * build 50-wide bodies carrying the scripts under test, and Logged checks which named sound or
 * object showed up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : World
{
    /// <summary>
    /// Builds a 50-wide body at x, tagged Player and given BPlayerInput.
    /// </summary>
    static Rigidbody2D dad(float _x = 0f)
    {
        Rigidbody2D body = Body("Dad", _x, 50f);
        body.tag = "Player";
        body.gameObject.AddComponent<BPlayerInput>();
        return body;
    }

    /// <summary>
    /// Each object's bump and explode clips are named after it, so Logged can tell which object
    /// played a sound. _explodes turns on both explode flags, and the debris is made far below at y
    /// -900.
    /// </summary>
    static BBaseObject thing(string _name, float _x, bool _explodes = false, float _size = 50f)
    {
        var go = Body(_name, _x, _size).gameObject;
        return go.AddComponent<BBaseObject>().Set("bumpSounds", new[] { Scenes.Clip(_name + " Bump", 0.2f) })
            .Set("explodeSounds", new[] { Scenes.Clip(_name + " Boom", 0.2f) }).Set("explodePrefab", Make("Debris", 0f, -900f))
            .Set("canExplodeOnBeingHit", _explodes).Set("canExplodeOnHitting", _explodes);
    }

    [Fact]
    public void PlayerPushesOnlyInGameplayAndPauses()
    {
        Rigidbody2D body = dad();
        var music = BAudioManager.CreateAndPlayMusic(0, Scenes.Clip("Song", 5f));
        BGameManager.CurrentGameState = BGameManager.GameState.Intro;
        Host.Press(KeyCode.D, 0.5f);
        Run(0.5f);
        // In Intro, holding D leaves the player still.
        Assert.Equal(Vector2.zero, body.velocity);
        BGameManager.CurrentGameState = BGameManager.GameState.Gameplay;
        Host.Press(KeyCode.D, 1.2f);
        Run(0.1f);
        // Speed builds up: it is 100 to 300 after 0.1 s of holding D, and exactly 1500 along x
        // after 1.1 s.
        Assert.InRange(body.velocity.x, 100f, 300f);
        Run(1f);
        Assert.Equal(new Vector2(1500f, 0f), body.velocity);
        Host.Press(KeyCode.Escape);
        Run(0.1f);
        // The first Escape sets timeScale to 0 and mutes the music, and the second brings both
        // back.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(music.Source.mute);
        Host.Press(KeyCode.Escape);
        Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(music.Source.mute);
    }

    [Fact]
    public void DadSpriteFacesItsBodysMotion()
    {
        Transform sprite = null;
        Rigidbody2D body = null;
        Host.Build(() =>
        {
            body = Make("Dad").AddComponent<Rigidbody2D>();
            sprite = Make("Sprite", 0f, 0f, body.transform).transform;
            sprite.gameObject.AddComponent<BDadFlipper>();
        });
        body.velocity = new Vector2(-1f, 0f);
        Run(0.05f);
        Assert.Equal(-1f, sprite.localScale.x);
        body.velocity = Vector2.zero;
        Run(0.05f);
        // At zero velocity the sprite keeps its last facing instead of going back to 1.
        Assert.Equal(-1f, sprite.localScale.x);
        body.velocity = new Vector2(1f, 0f);
        Run(0.05f);
        Assert.Equal(1f, sprite.localScale.x);
    }

    [Fact]
    public void CameraStartsOnThePlayerAndClosesAFifthEachStep()
    {
        BGameManager.CurrentGameState = BGameManager.GameState.Intro;
        Rigidbody2D body = dad(100f);
        var camera = Make("Camera").AddComponent<BCameraSimpleFollow>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Host.Step(0.001f);
        // The first step snaps the camera to the player's x and keeps its own z of -10. After that
        // it closes a fifth of the gap each step: 100 + (200 - 100) / 5 = 120.
        Assert.Equal(new Vector3(100f, 0f, -10f), camera.transform.position);
        body.transform.position = new Vector3(200f, 0f, 0f);
        Host.Step(0.02f);
        Assert.Equal(120f, camera.transform.position.x, 3);

        Host.Clear();
        var alone = Make("Camera").AddComponent<BCameraSimpleFollow>();
        Host.Step(0.02f);
        // With no Player left after Clear, the camera removes itself.
        Assert.True(Gone(alone));
    }

    [Fact]
    public void ObjectsLaunchOnPlayerTouchExplodeOnHardHitsAndCapSpeed()
    {
        BGameManager.CurrentGameState = BGameManager.GameState.Intro;
        Rigidbody2D player = dad(40f);
        BBaseObject box = thing("Box", 100f);
        var boxBody = box.GetComponent<Rigidbody2D>();
        player.velocity = new Vector2(300f, 0f);
        // The player at 40, moving at 300, reaches the box at 100, since their centres are 60
        // apart and each is 50 wide. The box plays its bump and moves up and to the right.
        Run(0.1f);
        Assert.True(Logged("audio start: Box Bump"));
        Assert.True(boxBody.velocity.x > 0f && boxBody.velocity.y > 0f);

        boxBody.velocity = new Vector2(3000f, 4000f);
        Host.Step(0.001f);
        // The velocity (3000, 4000) has length 5000 and is cut to length 2000 in the same
        // direction: (1200, 1600).
        Assert.Equal(new Vector2(1200f, 1600f), boxBody.velocity);

        BBaseObject vase = thing("Vase", 1000f, true);
        Rigidbody2D rock = Body("Rock", 940f, 50f);
        rock.velocity = new Vector2(700f, 0f);
        Run(0.05f);
        // A rock hitting the vase at 700 leaves it whole. At 800 the vase breaks, plays its boom
        // and spawns its debris.
        Assert.False(Gone(vase));
        rock.transform.position = new Vector3(880f, 0f, 0f);
        rock.velocity = new Vector2(800f, 0f);
        Run(0.1f);
        Assert.True(Gone(vase));
        Assert.True(Logged("audio start: Vase Boom") && Logged("instantiated: Debris(Clone)"));

        BBaseObject missile = thing("Missile", 2900f, true);
        dad(3000f);
        missile.GetComponent<Rigidbody2D>().velocity = new Vector2(900f, 0f);
        Run(0.1f);
        Assert.True(Gone(missile));
        // A missile that flies into the player at 900 explodes without playing a bump.
        Assert.False(Logged("Missile Bump"));

        BBaseObject crate = thing("Crate", 4940f, true);
        Make("Wall", 5000f).AddComponent<BoxCollider2D>().size = new Vector2(50f, 50f);
        crate.GetComponent<Rigidbody2D>().velocity = new Vector2(900f, 0f);
        Run(0.1f);
        // Hitting a wall that has a collider but no body at 900 also makes the crate explode.
        Assert.True(Gone(crate));
    }

    [Fact]
    public void PassthroughTriggersLaunchAndSpinTheirParents()
    {
        BGameManager.CurrentGameState = BGameManager.GameState.Intro;
        BBaseObject plant = null;
        Rigidbody2D door = null;
        Host.Build(() =>
        {
            // The plant and the door have bodies of size 0, so only the triggers added to them can
            // be touched. The player runs through them, which launches the plant upward and sets
            // the door spinning at 700.
            plant = thing("Plant", 100f, false, 0f);
            Trigger<BPassthroughTrigger>(plant);
            door = Body("Door", 300f, 0f);
            Trigger<BPassthroughHingeTrigger>(door);
        });
        Rigidbody2D player = dad(40f);
        player.velocity = new Vector2(600f, 0f);
        Run(0.1f);
        Assert.True(Logged("audio start: Plant Bump"));
        Assert.True(plant.GetComponent<Rigidbody2D>().velocity.y > 0f);
        Run(0.3f);
        Assert.Equal(700f, door.angularVelocity);
    }

    [Fact]
    public void LevelSorterOrdersForegroundByViewportHeight()
    {
        MeshRenderer high = null, low = null, back = null, child = null;
        Host.Build(() =>
        {
            var camera = Make("Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 270f, -10f);
            camera.AddComponent<Camera>();
            var level = Make("Level");
            level.AddComponent<BLevelSorter>();
            MeshRenderer prop(string _name, float _y, Transform _parent, string _layer = "Foreground")
            {
                var r = Make(_name, 0f, _y, _parent).AddComponent<MeshRenderer>();
                r.sortingLayerName = _layer;
                return r;
            }
            high = prop("High", 540f, level.transform);
            low = prop("Low", 0f, level.transform);
            back = prop("Back", 0f, level.transform, "Default");
            child = prop("Child", 0f, high.transform);
            child.sortingOrder = 3;
        });
        BLevelSorter.ShowWindow();
        BLevelSorter.ShowWindow();
        // Only Foreground renderers get an order from their height in the viewport. High at y 540
        // gets -75 and Low at y 0 gets -25, while Back on Default stays 0. The child's own 3 is
        // added to its parent's -75, giving -72. Calling ShowWindow twice gives the same result.
        Assert.Equal((-75, -25, 0, -72), (high.sortingOrder, low.sortingOrder, back.sortingOrder, child.sortingOrder));
        BLevelSorter.SetSortOrder(back);
        // Called directly, SetSortOrder orders Back by its height even though its layer is
        // Default, which gives -25.
        Assert.Equal(-25, back.sortingOrder);
    }

    [Fact]
    public void LevelBoundsBoxesAndMaterials()
    {
        var edge = Make("Edge", 10f, 20f).AddComponent<BoxCollider2D>();
        edge.size = new Vector2(200f, 100f);
        Utilities.AddBoxOutsideBounds(edge, "Water");
        GameObject holder = edge.transform.GetChild(0).gameObject;
        Assert.Equal(4, holder.layer);
        var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.gameObject == holder).Select(b => b.bounds).ToList();
        // The edge, 200 by 100 and centred at (10, 20), spans x -90 to 110 and y -30 to 70. A box
        // 100 thick is added on the left, right, top and bottom, and each runs the length of the
        // edge's side. The holder lands on the Water layer, number 4.
        Assert.Equal(new[] { (-190f, -90f), (110f, 210f), (-90f, 110f), (-90f, 110f) }, boxes.Select(b => (b.min.x, b.max.x)));
        Assert.Equal(new[] { (-30f, 70f), (-30f, 70f), (70f, 170f), (-130f, -30f) }, boxes.Select(b => (b.min.y, b.max.y)));

        var own = new PhysicsMaterial2D("Own");
        var shared = new PhysicsMaterial2D("Shared");
        edge.sharedMaterial = own;
        var bare = holder.GetComponent<BoxCollider2D>();
        Utilities.SetPhysicsMaterialForBoxColliders(new Collider2D[] { edge, bare }, shared);
        // A collider that already has a material keeps it, and only bare ones get the shared
        // material.
        Assert.Same(own, edge.sharedMaterial);
        Assert.Same(shared, bare.sharedMaterial);
    }
}

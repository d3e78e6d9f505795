/*
 * Checks the plain helpers without scene logic: ranged interpolation, bounds and quarter turns for
 * Vector2Int, enum listing and lookup, count and URL formatting, list helpers that tolerate null,
 * and clip length lookups on Spine and tk2d animators.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class RuleTests : World
{
    /// <summary>
    /// The values are declared out of numeric order, so results show whether the helpers follow
    /// value order or declaration order.
    /// </summary>
    enum Fruit { Apple = 2, Pear = 1, Plum = 5 }

    [Fact]
    public void RangedValuesLerpBySegmentAndClamp()
    {
        var many = new RangedValueMany(0, 10, 20);
        // Three points make two equal segments. So 0.25 falls halfway through 0 to 10 and gives 5,
        // and 0.75 falls halfway through 10 to 20 and gives 15. Values of t outside 0 to 1 clamp
        // to 0 or 20.
        Assert.Equal(new[] { 0f, 5f, 15f, 20f, 0f, 20f }, new[] { 0f, 0.25f, 0.75f, 1f, -1f, 1.5f }.Select(many.Lerp));
        var down = new RangedValue(10f, 0f);
        Assert.Equal(-10f, down.range);
        // A falling range has range -10. Lerp(0.25) gives 10 - 2.5 = 7.5, and t = 2 clamps to the
        // end at 0.
        Assert.Equal(7.5f, down.Lerp(0.25f));
        Assert.Equal(0f, down.Lerp(2f));
        IRangeValue restored = Utilities.ByteArrayToObject<RangedValue>(Utilities.ObjectToByteArray(new RangedValue(2, 8)));
        // The ends survive a byte round trip: 2 to 8 at 0.5 gives 5.
        Assert.Equal(5f, restored.Lerp(0.5f));
    }

    [Fact]
    public void VectorsCheckBoundsAndTurnInPlace()
    {
        Vector2Int from = Vector2Int.zero, to = new Vector2Int(3, 3);
        Assert.True(new Vector2Int(0, 0).IsWithinBounds(from, to));
        Assert.True(new Vector2Int(2, 2).IsWithinBounds(from, to));
        // Bounds include from and exclude to. RotateCW turns (x, y) into (y, -x), so (1, 2)
        // becomes (2, -1). Two turns of RotateCCW, which maps (x, y) to (-y, x), then give (1, 2)
        // and (-2, 1).
        Assert.False(new Vector2Int(3, 0).IsWithinBounds(from, to));
        Assert.False(new Vector2Int(1, -1).IsWithinBounds(from, to));
        var v = new Vector2Int(1, 2);
        v.RotateCW();
        Assert.Equal(new Vector2Int(2, -1), v);
        v.RotateCCW();
        v.RotateCCW();
        Assert.Equal(new Vector2Int(-2, 1), v);
    }

    [Fact]
    public void EnumHelpersFollowValueOrder()
    {
        // GetValues sorts by value, so Pear comes first. GetIndex and GetEnum use that same order,
        // and an undefined value gives -1.
        Assert.Equal(new[] { Fruit.Pear, Fruit.Apple, Fruit.Plum }, Utilities.GetValues<Fruit>());
        Assert.Equal(2, Utilities.GetIndex(Fruit.Plum));
        Assert.Equal(-1, Utilities.GetIndex((Fruit)9));
        Assert.Equal(Fruit.Pear, Utilities.GetEnum<Fruit>(0));
        Assert.Equal(Fruit.Plum, Utilities.GetEnum<Fruit>("Plum"));
        for (int i = 0; i < 30; i++) Assert.Contains(Utilities.RandomEnum<Fruit>(), Utilities.GetValues<Fruit>());
    }

    [Fact]
    public void TextAndUrlHelpers()
    {
        // When asked, the number is padded to the width behind a leading x. A number wider than
        // the width is left whole.
        Assert.Equal("x007", Utilities.FormatTextForCount(7, 3, true));
        Assert.Equal("12345", Utilities.FormatTextForCount(12345, 3, false));
        string url = "http://host/file".URLAntiCacheRandomizer();
        // The suffix is ?p= followed by 14 digits, and it differs between calls.
        Assert.Matches(new Regex(@"^http://host/file\?p=\d{14}$"), url);
        Assert.NotEqual(url, "http://host/file".URLAntiCacheRandomizer());
    }

    [Fact]
    public void ListHelpersCopeWithNulls()
    {
        var list = new List<string> { null, "a", null, "b" };
        Assert.Equal(3, Utilities.IndexOf(list, "b"));
        // Null entries match a null search, and an empty list gives null from RandomElement.
        Assert.Equal(0, Utilities.IndexOf(list, null));
        Assert.False(Utilities.Contains(list, "c"));
        Assert.Equal(2, Utilities.Count(list, null));
        Assert.Null(new List<string>().RandomElement());
        Assert.Contains(list.RandomElement(), list);
        Assert.Equal(new List<int> { 2, 4, 6 }, new List<int> { 1, 2, 3 }.Map(i => i * 2));
    }

    [Fact]
    public void ClipHelpersLookUpSpineAndTk2dClips()
    {
        var data = new SkeletonData();
        data.Animations.Add(new Spine.Animation("walk", 1.25f));
        var spine = Make("Spine").AddComponent<SkeletonAnimation>();
        spine.AnimationState = new AnimationState(new AnimationStateData(data));
        Assert.True(spine.HasClip("walk"));
        Assert.False(spine.HasClip("run"));
        Assert.Equal(1.25f, spine.GetTimeForClip("walk"));

        var library = Make("Library").AddComponent<tk2dSpriteAnimation>();
        library.clips = new[] { new tk2dSpriteAnimationClip { name = "jump", frames = new tk2dSpriteAnimationFrame[12], fps = 24f } };
        var animator = Make("Animator").AddComponent<tk2dSpriteAnimator>();
        animator.Library = library;
        Assert.True(animator.HasClip("jump"));
        Assert.False(animator.HasClip("fall"));
        // Spine reports the animation's duration. For tk2d the time is frames divided by fps: 12 /
        // 24 = 0.5 s.
        Assert.Equal(0.5f, animator.GetTimeForClip("jump"));
    }
}

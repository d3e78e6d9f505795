// Stand-in for Spine (Spine, Spine.Unity): skeleton data that lists animations with durations,
// looked up by name, and a skeleton whose alpha can be tweened. Nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string _name, float _duration) { Name = _name; Duration = _duration; }
        public string Name { get; }
        public float Duration { get; }
    }

    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();
        public Animation FindAnimation(string _name) => Animations.Find(a => a.Name == _name);
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData _data) { SkeletonData = _data; }
        public SkeletonData SkeletonData { get; }
    }

    public class AnimationState
    {
        public AnimationState(AnimationStateData _data) { Data = _data; }
        public AnimationStateData Data { get; }
    }

    public class Skeleton
    {
        public float A = 1f;
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : UnityEngine.MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState AnimationState;
    }
}

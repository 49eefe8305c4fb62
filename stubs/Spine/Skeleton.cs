// Stand-in for the Spine runtime's Spine.Skeleton, SkeletonData and Animation: blank, no animations.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public float a = 1f;
        public SkeletonData data = new SkeletonData();
    }

    public class SkeletonData
    {
        public List<Animation> animations = new List<Animation>();
    }

    public class Animation
    {
        public string name;
        public float duration;

        public Animation(string name) { this.name = name; }
    }
}

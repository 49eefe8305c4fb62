// Stand-in for the Spine runtime's Spine.Unity.SkeletonAnimation: a blank skeleton with an animation state.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        public Spine.AnimationState state = new Spine.AnimationState();
        public Skeleton skeleton = new Skeleton();

        public string AnimationName
        {
            get
            {
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.name;
            }
        }
    }
}

// Stand-in for the Spine runtime's Spine.TrackEntry (blank animations last 0 s).
namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float AnimationEnd { get; set; }

        public TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationEnd = animation.duration;
        }
    }
}

// Stand-in for the Spine runtime's Spine.AnimationState: records the animation set per track; fires no events.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryEventDelegate Event;

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is accepted here and gets a new blank Animation, whereas Spine throws an
            // ArgumentException for a name that is not in the skeleton data.
            var entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}

// Stand-in for the Spine runtime's animation state (outside code, a renderer): tracks that advance with time and raise Complete; only the members the project calls.
using System.Collections.Generic;

namespace Spine
{
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    /// <summary>An animation playing on a track.</summary>
    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop;
        internal float time, lastTime;
        internal bool completed;

        /// <summary>Seconds into the animation; moving it back before the end lets a non-looping entry complete again.</summary>
        public float Time
        {
            get => time;
            set { time = value; lastTime = value; if (value < animation.duration) completed = false; }
        }
    }

    /// <summary>Tracks of animations; Update moves them on and raises Complete at the end of each pass (each cycle when looping).</summary>
    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event CompleteDelegate Complete;

        public AnimationState(SkeletonData data) { this.data = data; }

        /// <summary>Plays the named animation (a blank one of the placeholder length when the data doesn't hold it).</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => SetAnimation(trackIndex, data.FindOrPlaceholder(animationName), loop);

        private TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry { animation = animation, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        internal void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                entry.lastTime = entry.time;
                entry.time += delta;
                float end = entry.animation.duration;
                float last = entry.lastTime, now = entry.time;
                bool completed;
                if (!entry.loop) completed = !entry.completed && now >= end;
                else completed = end <= 0f || (int)(now / end) > (int)(last / end);
                if (!completed) continue;
                entry.completed = true;
                int count = end > 0f ? (int)(now / end) : 1;
                Complete?.Invoke(this, i, count);
            }
        }
    }
}

// Stand-in for the Spine runtime (Spine, Spine.Unity): no skeleton data, animations are names with one placeholder length.
using System;
using System.Collections.Generic;

namespace Spine {
    public class Animation {
        // There is no skeleton data here: every animation lasts this long.
        public const float PlaceholderDuration = 1f;
        public string Name { get; }
        public float Duration => PlaceholderDuration;
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry {
        public Animation animation;
        public bool Loop;
        public float TrackTime, Delay;
        internal TrackEntry next;
        public TrackEntry(string name, bool loop) { animation = new Animation(name); Loop = loop; }
        public bool IsComplete => TrackTime >= animation.Duration;
    }

    public class AnimationState {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale = 1;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
            var entry = new TrackEntry(animationName, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queued after the last entry of the track; a delay <= 0 counts from that entry's end.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            var entry = new TrackEntry(animationName, loop);
            if (delay <= 0) {
                float d = last.animation.Duration;
                delay += last.Loop ? d * (1 + (int)(last.TrackTime / d)) : Math.Max(d, last.TrackTime);
            }
            entry.Delay = delay;
            last.next = entry;
            return entry;
        }

        public void Update(float delta) {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++) {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                e.TrackTime += delta;
                while (e.next != null && e.TrackTime >= e.next.Delay) {
                    TrackEntry n = e.next;
                    n.TrackTime = e.TrackTime - n.Delay;
                    tracks[i] = e = n;
                }
            }
        }
    }

    public class Skin {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class Skeleton {
        public bool FlipX, FlipY;
        public Skin Skin { get; private set; }
        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity {
    using UnityEngine;

    // Advances its animation state every frame by Time.deltaTime scaled by timeScale, as Spine does.
    public class SkeletonRenderer : MonoBehaviour {
        Skeleton skeleton;
        Spine.AnimationState state;
        public float timeScale = 1;
        // Made on first use, so a live copy of a prefab gets its own.
        public Skeleton Skeleton => skeleton ??= new Skeleton();
        public Spine.AnimationState AnimationState => state ??= new Spine.AnimationState();

        protected virtual void Update() {
            state?.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer { }
    public class SkeletonGraphic : SkeletonRenderer { }
}

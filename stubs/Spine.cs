// Stand-in for the Spine animation runtime: a plain replacement with only the members the game's
// scripts call. The art is missing, so every animation is a blank placeholder whose duration the
// skeleton data asset gives.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	public Spine.AnimationState state;

	// Each clone makes its own state.
	void Awake () {
		state = new Spine.AnimationState (skeletonDataAsset.GetSkeletonData (true));
	}

	void Update () {
		state.Update (Time.deltaTime);
	}
}

public class SkeletonDataAsset : Object {
	public float duration;

	public Spine.SkeletonData GetSkeletonData (bool quiet) {
		return new Spine.SkeletonData { duration = duration };
	}
}

namespace Spine {
	public class SkeletonData {
		internal float duration;

		public Animation FindAnimation (string name) {
			return new Animation { name = name, Duration = duration };
		}
	}

	public class Animation {
		public string name;
		public float Duration;
	}

	public class TrackEntry {
		public Animation animation;
		public float timeScale = 1;
		internal bool loop, ended;
		internal float time;
	}

	public class AnimationState {
		public delegate void StartEndDelegate (AnimationState state, int trackIndex);

		// Raised when a non-looping animation has played to its end, or when an animation is
		// replaced; GetCurrent still gives the ending entry.
		public event StartEndDelegate End;

		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry> ();

		public AnimationState (SkeletonData data) {
			this.data = data;
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			TrackEntry current = GetCurrent (trackIndex);
			if (current != null && !current.ended) {
				current.ended = true;
				End?.Invoke (this, trackIndex);
			}
			return tracks [trackIndex] = new TrackEntry { animation = data.FindAnimation (animationName), loop = loop };
		}

		public TrackEntry GetCurrent (int trackIndex) {
			return tracks.TryGetValue (trackIndex, out TrackEntry entry) ? entry : null;
		}

		internal void Update (float deltaTime) {
			foreach (KeyValuePair<int, TrackEntry> track in tracks.ToList ()) {
				TrackEntry entry = track.Value;
				entry.time += deltaTime * entry.timeScale;
				if (!entry.loop && !entry.ended && entry.time >= entry.animation.Duration) {
					entry.ended = true;
					End?.Invoke (this, track.Key);
				}
			}
		}
	}
}

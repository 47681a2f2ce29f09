// Stand-in for the Spine runtime (Spine, Spine.Unity): animation tracks with queues and Complete
// events, every animation lasting 1 s of track time; skins, slots and attachments are blank
// placeholders answered by name.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string Name;
		/// <summary>
		/// Every animation lasts 1 s here; in Spine the duration comes from the skeleton data.
		/// </summary>
		public float Duration = 1f;
		public Animation(string name) { Name = name; }
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Delay;
		public float TrackTime;
		public int TrackIndex;
		public float TimeScale = 1f;
		public event AnimationState.TrackEntryDelegate Complete;
		internal void OnComplete() { if (Complete != null) Complete(this); }
		public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public event TrackEntryDelegate Start, End, Complete;
		public float TimeScale = 1f;
		readonly Dictionary<int, TrackEntry> m_Current = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, List<TrackEntry>> m_Queue = new Dictionary<int, List<TrackEntry>>();

		List<TrackEntry> Queue(int track)
		{
			List<TrackEntry> q;
			if (!m_Queue.TryGetValue(track, out q)) m_Queue[track] = q = new List<TrackEntry>();
			return q;
		}

		public TrackEntry GetCurrent(int track) { TrackEntry e; return m_Current.TryGetValue(track, out e) ? e : null; }

		public TrackEntry SetAnimation(int track, string name, bool loop)
		{
			Queue(track).Clear();
			var e = new TrackEntry { Animation = new Animation(name), Loop = loop, TrackIndex = track };
			m_Current[track] = e;
			if (Start != null) Start(e);
			return e;
		}

		/// <summary>
		/// Delay is stored but never read: a queued entry starts at the next Complete of the
		/// current one, where Spine would honour the delay.
		/// </summary>
		public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
		{
			var e = new TrackEntry { Animation = new Animation(name), Loop = loop, Delay = delay, TrackIndex = track };
			if (GetCurrent(track) == null) { m_Current[track] = e; if (Start != null) Start(e); }
			else Queue(track).Add(e);
			return e;
		}

		public TrackEntry SetEmptyAnimation(int track, float mixDuration)
		{
			Queue(track).Clear();
			var e = new TrackEntry { Animation = new Animation("<empty>"), TrackIndex = track };
			m_Current[track] = e;
			return e;
		}

		public void Update(float delta)
		{
			foreach (var track in new List<int>(m_Current.Keys))
			{
				var e = m_Current[track];
				if (e.Animation.Name == "<empty>") continue;
				float before = e.TrackTime;
				e.TrackTime += delta * TimeScale * e.TimeScale;
				float dur = e.Animation.Duration;
				bool finished = e.Loop ? (int)(e.TrackTime / dur) > (int)(before / dur) : before < dur && e.TrackTime >= dur;
				if (!finished) continue;
				e.OnComplete();
				if (Complete != null) Complete(e);
				var q = Queue(track);
				if (q.Count > 0 && m_Current[track] == e)
				{
					var next = q[0];
					q.RemoveAt(0);
					m_Current[track] = next;
					if (End != null) End(e);
					if (Start != null) Start(next);
				}
			}
		}

		public void Apply(Skeleton skeleton) { }
	}

	public class Attachment
	{
		public string Name;
		public Attachment(string name) { Name = name; }
	}

	public class Skin
	{
		public string Name;
		readonly Dictionary<string, Attachment> m_Attachments = new Dictionary<string, Attachment>();
		public Skin(string name) { Name = name; }
		public void AddAttachment(int slotIndex, string name, Attachment attachment) { m_Attachments[slotIndex + ":" + name] = attachment; }
		public Attachment GetAttachment(int slotIndex, string name)
		{
			Attachment a;
			// A missing attachment gives a new blank Attachment here; Spine's Skin.GetAttachment
			// returns null.
			return m_Attachments.TryGetValue(slotIndex + ":" + name, out a) ? a : new Attachment(name);
		}
		public int AttachmentCount { get { return m_Attachments.Count; } }
	}

	public class SkeletonData
	{
		readonly List<string> m_Slots = new List<string>();
		/// <summary>
		/// Always a new skin, so an unknown name never gives null as it does in Spine.
		/// </summary>
		public Skin FindSkin(string name) { return new Skin(name); }
		public int FindSlotIndex(string name)
		{
			int i = m_Slots.IndexOf(name);
			// An unknown slot name is added and gets the next index here; Spine returns -1.
			if (i < 0) { m_Slots.Add(name); i = m_Slots.Count - 1; }
			return i;
		}
	}

	public class Skeleton
	{
		public Skin Skin { get; private set; }
		public void SetSkin(Skin skin) { Skin = skin; }
		public void SetSkin(string name) { Skin = new Skin(name); }
		public void SetSlotsToSetupPose() { }
	}
}

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObjectStandIn
	{
		SkeletonData m_Data;
		public SkeletonData GetSkeletonData(bool quiet) { return m_Data ?? (m_Data = new SkeletonData()); }
	}

	public class ScriptableObjectStandIn { }

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
		public float timeScale = 1f;
		AnimationState m_State;
		Skeleton m_Skeleton;
		public AnimationState AnimationState { get { return m_State ?? (m_State = new AnimationState()); } }
		public AnimationState state { get { return AnimationState; } }
		public Skeleton Skeleton { get { return m_Skeleton ?? (m_Skeleton = new Skeleton()); } }
		public Skeleton skeleton { get { return Skeleton; } }
		public string AnimationName
		{
			get { var e = AnimationState.GetCurrent(0); return e == null ? null : e.Animation.Name; }
			set { AnimationState.SetAnimation(0, value, true); }
		}
		void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
	}
}

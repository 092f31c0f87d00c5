// Stand-in for the Spine runtime (spine-csharp: Skeleton, Slot, Skin, Attachment, ExposedList, AnimationState...;
// spine-unity: SkeletonRenderer, SkeletonAnimation, SkeletonAnimator, SkeletonDataAsset): called members only.
// Plain: the skeleton data is whatever a test or scene sets; no mesh is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	/// <summary>A list whose backing array is open to the caller (Items; only the first Count are used).</summary>
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[0];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length)
				Array.Resize(ref Items, Math.Max(4, Count * 2));
			Items[Count++] = item;
		}

		public T Find(Predicate<T> match)
		{
			for (int i = 0; i < Count; i++)
				if (match(Items[i]))
					return Items[i];
			return default(T);
		}

		public int IndexOf(T item)
		{
			return Array.IndexOf(Items, item, 0, Count);
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
				yield return Items[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Attachment
	{
		public string Name { get; private set; }

		public Attachment(string name)
		{
			Name = name;
		}
	}

	public class SlotData
	{
		public int index;
		public string name;
		/// <summary>The attachment shown in the setup pose, or null.</summary>
		public string attachmentName;

		public SlotData(int index, string name)
		{
			this.index = index;
			this.name = name;
		}
	}

	public class Slot
	{
		public SlotData Data { get; private set; }
		public float R = 1f, G = 1f, B = 1f, A = 1f;
		public Attachment Attachment;

		public Slot(SlotData data)
		{
			Data = data;
		}
	}

	/// <summary>Attachments by slot index and name.</summary>
	public class Skin
	{
		public string Name { get; private set; }
		readonly List<KeyValuePair<int, Attachment>> m_Attachments = new List<KeyValuePair<int, Attachment>>();

		public Skin(string name)
		{
			Name = name;
		}

		public void AddAttachment(int slotIndex, Attachment attachment)
		{
			m_Attachments.Add(new KeyValuePair<int, Attachment>(slotIndex, attachment));
		}

		public Attachment GetAttachment(int slotIndex, string name)
		{
			foreach (KeyValuePair<int, Attachment> entry in m_Attachments)
				if (entry.Key == slotIndex && entry.Value.Name == name)
					return entry.Value;
			return null;
		}

		/// <summary>Adds to the list the attachments of that slot, in the order they were added.</summary>
		public void FindAttachmentsForSlot(int slotIndex, List<Attachment> attachments)
		{
			foreach (KeyValuePair<int, Attachment> entry in m_Attachments)
				if (entry.Key == slotIndex)
					attachments.Add(entry.Value);
		}
	}

	public class Animation
	{
		public string Name { get; private set; }
		public float Duration;

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class SkeletonData
	{
		public string Name;
		public ExposedList<SlotData> Slots = new ExposedList<SlotData>();
		public Skin DefaultSkin;
		public ExposedList<Animation> Animations = new ExposedList<Animation>();

		public Animation FindAnimation(string animationName)
		{
			return Animations.Find(a => a.Name == animationName);
		}
	}

	/// <summary>A posed instance of skeleton data: its slots with their colour and attachment.</summary>
	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public ExposedList<Slot> Slots = new ExposedList<Slot>();
		/// <summary>The skin set on this skeleton; null means the data's default skin only.</summary>
		public Skin Skin;

		public Skeleton(SkeletonData data)
		{
			Data = data;
			foreach (SlotData slotData in data.Slots)
			{
				Slot slot = new Slot(slotData);
				if (slotData.attachmentName != null && data.DefaultSkin != null)
					slot.Attachment = data.DefaultSkin.GetAttachment(slotData.index, slotData.attachmentName);
				Slots.Add(slot);
			}
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; private set; }
		/// <summary>Mix duration between two animations; kept, no blending is done here.</summary>
		public float defaultMix;

		public AnimationStateData(SkeletonData skeletonData)
		{
			SkeletonData = skeletonData;
		}
	}

	public class TrackEntry
	{
		public int TrackIndex { get; internal set; }
		public Animation Animation { get; internal set; }
		public bool Loop;
		public float TrackTime;
	}

	/// <summary>The animations playing on tracks, advanced by Update.</summary>
	public class AnimationState
	{
		public AnimationStateData Data { get; private set; }
		readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data)
		{
			Data = data;
		}

		/// <summary>Starts an animation of the skeleton data on a track; with no data, an animation of that name without length.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = Data.SkeletonData != null ? Data.SkeletonData.FindAnimation(animationName) : new Animation(animationName, 0f);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			while (m_Tracks.Count <= trackIndex)
				m_Tracks.Add(null);
			TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
			m_Tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < m_Tracks.Count)
				m_Tracks[trackIndex] = null;
		}

		public void Update(float delta)
		{
			foreach (TrackEntry entry in m_Tracks)
				if (entry != null)
					entry.TrackTime += delta;
		}
	}
}

namespace Spine.Unity
{
	/// <summary>The exported skeleton of an asset; its data is set by the scene or a test.</summary>
	public class SkeletonDataAsset : UnityEngine.Object
	{
		public SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null && !quiet)
				Debug.LogError("SkeletonDataAsset '" + name + "' has no skeleton data.");
			return skeletonData;
		}
	}

	/// <summary>Holds the skeleton built from its data asset.</summary>
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton;

		protected virtual void Awake()
		{
			Initialize(false);
		}

		/// <summary>Builds the skeleton from the data asset (again when overwrite is set).</summary>
		public virtual void Initialize(bool overwrite)
		{
			if (skeleton != null && !overwrite)
				return;
			SkeletonData data = skeletonDataAsset ? skeletonDataAsset.GetSkeletonData(false) : null;
			skeleton = data != null ? new Skeleton(data) : null;
		}

		/// <summary>Would rebuild the mesh from the skeleton; nothing is drawn here.</summary>
		public virtual void LateUpdate()
		{
		}
	}

	/// <summary>Plays animations by name on its AnimationState, advanced each frame by Time.deltaTime * timeScale.</summary>
	public class SkeletonAnimation : SkeletonRenderer
	{
		public bool loop;
		public float timeScale = 1f;
		Spine.AnimationState m_State;

		public Spine.AnimationState AnimationState { get { return m_State; } }

		/// <summary>Setting it starts that animation on track 0 (an empty name clears the track).</summary>
		public string AnimationName
		{
			get
			{
				TrackEntry entry = m_State != null ? m_State.GetCurrent(0) : null;
				return entry != null ? entry.Animation.Name : null;
			}
			set
			{
				if (m_State == null)
					Initialize(false);
				if (value == AnimationName)
					return;
				if (string.IsNullOrEmpty(value))
					m_State.ClearTrack(0);
				else
					m_State.SetAnimation(0, value, loop);
			}
		}

		public override void Initialize(bool overwrite)
		{
			if (m_State != null && !overwrite)
				return;
			base.Initialize(overwrite);
			m_State = new Spine.AnimationState(new AnimationStateData(skeleton != null ? skeleton.Data : null));
		}

		protected virtual void Update()
		{
			if (m_State != null)
				m_State.Update(Time.deltaTime * timeScale);
		}
	}

	/// <summary>A skeleton posed by a Mecanim Animator.</summary>
	public class SkeletonAnimator : SkeletonRenderer
	{
	}
}

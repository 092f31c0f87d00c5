/*
 * Keeps a serialized record, one per Spine slot, of which skin attachment the slot shows, and
 * reapplies it to the skeleton, including in edit mode. UpdateListSpineConfigFromSkeleton merges
 * the live skeleton's slots and the skin's attachment names into the records.
 * UpdateSkeletonFromListSpineConfig then puts each record's chosen attachment back on its slot.
 * Awake and OnEnable both run the merge first and the apply second. Records are matched to slots
 * by slot name, while slotId and attachmentId are indices that each merge refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

[ExecuteInEditMode]
public class SpineSkeletonConfig : MonoBehaviour
{
	/// <summary>
	/// Resolved lazily from a SkeletonAnimator first, then from a SkeletonAnimation.
	/// </summary>
	Skeleton skeleton = null;
	[SerializeField]
	[HideInInspector]
	List<SpineSkeletonConfigSlot> listSpineSkeletonConfigSlot = null;

	private SpineSkeletonConfig () { }

	/// <summary>
	/// The list is assigned before it is filled. The fill calls this accessor again, so filling
	/// first would recurse without end.
	/// </summary>
	public List<SpineSkeletonConfigSlot> ListSpineSkeletonConfigSlot()
	{
		if (listSpineSkeletonConfigSlot == null) 
		{
			listSpineSkeletonConfigSlot = new List<SpineSkeletonConfigSlot>();
			UpdateListSpineConfigFromSkeleton ();
		}
		return listSpineSkeletonConfigSlot;
	}

	#region Unity
	void Awake()
	{
		UpdateListSpineConfigFromSkeleton ();
		UpdateSkeletonFromListSpineConfig ();
	}

	void OnEnable()
	{
		UpdateListSpineConfigFromSkeleton ();
		UpdateSkeletonFromListSpineConfig ();
	}

	void Update()
	{
	}
	#endregion


	#region BackSpineConfig
	/// <summary>
	/// Runs two passes over the records. The first adds records for new slots, or updates their
	/// indices. The second rewrites each record's name list to match the skin's current order.
	/// </summary>
	void UpdateListSpineConfigFromSkeleton()
	{
		if (skeleton == null) 
		{
			if (GetComponent<SkeletonAnimator> ()) 
			{
				skeleton = GetComponent<SkeletonAnimator> ().skeleton;
			}
			else if (GetComponent<SkeletonAnimation> ()) 
			{
				skeleton = GetComponent<SkeletonAnimation> ().skeleton;
			}
		}

		Skin skin = null;
		SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer> ();
		if (skeleton != null) 
		{
			skin = skeleton.Skin;
		}
		// When the skeleton has no skin set, this falls back to the default skin from the
		// renderer's skeleton data asset.
		if (skin == null && skeletonRenderer && skeletonRenderer.skeletonDataAsset && skeletonRenderer.skeletonDataAsset.GetSkeletonData (true) != null) 
		{
			skin = skeletonRenderer.skeletonDataAsset.GetSkeletonData (true).DefaultSkin;
		}


		if (skeleton != null) {
			List<Attachment> tempListAttachment = new List<Attachment> ();
			for (int i = skeleton.Slots.Count - 1; i >= 0; --i) {
				tempListAttachment.Clear ();
				skin.FindAttachmentsForSlot (i, tempListAttachment);
				// IndexOf gives -1 when the slot is empty or shows an attachment that is not among
				// this skin's attachments for it.
				int curAttachementid = tempListAttachment.IndexOf (skeleton.Slots.Items [i].Attachment);

				SpineSkeletonConfigSlot srSpineSkeletonConfigSlot = ListSpineSkeletonConfigSlot ().Find (x => x.nameSlot == skeleton.Slots.Items [i].Data.name);
				if (srSpineSkeletonConfigSlot == null) {
					// A new record starts with the attachment the slot currently shows.
					ListSpineSkeletonConfigSlot ().Add (new SpineSkeletonConfigSlot (i, skeleton.Slots.Items [i].Data.name, tempListAttachment, curAttachementid));
				} else {

					// An existing record keeps its choice; only its index is updated and any
					// unseen names are appended.
					srSpineSkeletonConfigSlot.slotId = i;
					foreach (Attachment attachment in tempListAttachment) {
						if (srSpineSkeletonConfigSlot.listNameAttachement.Contains (attachment.Name) == false) {
							srSpineSkeletonConfigSlot.listNameAttachement.Add (attachment.Name);
						}
					}
				}
			}
				
			List<SpineSkeletonConfigSlot> tempListSlotToRemove = new List<SpineSkeletonConfigSlot> ();
			for (int i = 0; i < ListSpineSkeletonConfigSlot ().Count; i++) {
				Slot slot = skeleton.Slots.Find (x => x.Data.name == ListSpineSkeletonConfigSlot () [i].nameSlot);
				if (slot == null) {
					tempListSlotToRemove.Add (ListSpineSkeletonConfigSlot () [i]);
				} else {
					int slotId = skeleton.Slots.IndexOf (slot);
					tempListAttachment.Clear ();
					skin.FindAttachmentsForSlot (slotId, tempListAttachment);
					// The chosen name is captured before the list is rewritten, so the choice can
					// be found again by name. For example, [a,b,c] with id 2 chooses "c"; if the
					// skin now gives [c,a], the list becomes [c,a] and the id becomes 0.
					string tempNameAttachment = string.Empty;
					if (ListSpineSkeletonConfigSlot () [i].attachmentId >= 0) {
						tempNameAttachment = ListSpineSkeletonConfigSlot () [i].listNameAttachement [ListSpineSkeletonConfigSlot () [i].attachmentId];
					}


					// Trimming and then overwriting by index leaves the list in exactly the skin's
					// order and length.
					if (ListSpineSkeletonConfigSlot () [i].listNameAttachement.Count > tempListAttachment.Count) {
						ListSpineSkeletonConfigSlot () [i].listNameAttachement.RemoveRange (tempListAttachment.Count, ListSpineSkeletonConfigSlot () [i].listNameAttachement.Count - tempListAttachment.Count);
					}
					for (int z = 0; z < tempListAttachment.Count; z++) {
						if (z < ListSpineSkeletonConfigSlot () [i].listNameAttachement.Count) {
							ListSpineSkeletonConfigSlot () [i].listNameAttachement [z] = tempListAttachment [z].Name;
						} else {
							ListSpineSkeletonConfigSlot () [i].listNameAttachement.Add (tempListAttachment [z].Name);
						}
					}

					if (tempNameAttachment != string.Empty) {
						// If the name no longer exists, IndexOf gives -1 and the slot will be
						// shown empty.
						ListSpineSkeletonConfigSlot () [i].attachmentId = ListSpineSkeletonConfigSlot () [i].listNameAttachement.IndexOf (tempNameAttachment);
					} else {
						ListSpineSkeletonConfigSlot () [i].attachmentId = -1;
					}

				}
			}
		} else {
			Debug.Log ("Skeleton is null for object " + gameObject.name);
		}
	}


	/// <summary>
	/// For each record, looks up the chosen name among the skin's attachments for slotId and
	/// assigns it. A negative id, or a name that is no longer found, leaves the slot without an
	/// attachment.
	/// </summary>
	public void UpdateSkeletonFromListSpineConfig()
	{
		if (skeleton == null) 
		{
			if (GetComponent<SkeletonAnimator> ()) 
			{
				skeleton = GetComponent<SkeletonAnimator> ().skeleton;
			}
			else if (GetComponent<SkeletonAnimation> ()) 
			{
				skeleton = GetComponent<SkeletonAnimation> ().skeleton;
			}
		}

		SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer> ();
		Skin skin = null;
		if (skeleton != null) {
			skin = skeleton.Skin;
		}
		if (skin == null && skeletonRenderer && skeletonRenderer.skeletonDataAsset && skeletonRenderer.skeletonDataAsset.GetSkeletonData (true) != null) {
			skin = skeletonRenderer.skeletonDataAsset.GetSkeletonData (true).DefaultSkin;
		}

		if (skeleton != null) {
			foreach (SpineSkeletonConfigSlot configSlot in ListSpineSkeletonConfigSlot()) {
				if (configSlot.attachmentId >= 0) {
					List<Attachment> tempListAttachment = new List<Attachment> ();
					skin.FindAttachmentsForSlot (configSlot.slotId, tempListAttachment);
					Attachment newAttachment = tempListAttachment.Find (x => x.Name == configSlot.listNameAttachement [configSlot.attachmentId]);
					skeleton.Slots.Items [configSlot.slotId].Attachment = newAttachment;
				} else {
					skeleton.Slots.Items [configSlot.slotId].Attachment = null;
				}
			}
		}
		if (skeletonRenderer) {
			// Calling LateUpdate directly rebuilds the renderer at once, instead of waiting for
			// the next frame.
			skeletonRenderer.LateUpdate ();
		}
	}
	#endregion


	#region Class

	/// <summary>
	/// Marked serializable so that Unity stores these records inside the serialized list.
	/// </summary>
	[System.Serializable]
	public class SpineSkeletonConfigSlot
	{
		public string	nameSlot;
		public int		attachmentId;
		public int		slotId;
		public List<string> listNameAttachement = new List<string>();

		/// <summary>
		/// Copies only the attachment names, so the record serializes as plain strings.
		/// </summary>
		public SpineSkeletonConfigSlot(int slotIdValue, string nameSlotValue, List<Attachment> listAttachment, int attachmentIdValue)
		{
			nameSlot = nameSlotValue;
			slotId = slotIdValue;
			attachmentId = attachmentIdValue;
			foreach (Attachment attachment in listAttachment) {
				listNameAttachement.Add (attachment.Name);
			}
		}

	}

	#endregion
}

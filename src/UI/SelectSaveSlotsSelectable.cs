/*
 * Selecting this element makes the parent SaveSlotsUI select the slot of the nearest
 * SaveSlotsMetadataUpdate, without refreshing metadata. Submitting starts a new game in the slot
 * that selection stored in Settings.
 */
using UnityEngine.EventSystems;

namespace LongStory.UI
{
	/// <summary>
	/// Switch UI when selected.
	/// </summary>
	public class SelectSaveSlotsSelectable : EventTrigger
	{
		public override void OnSelect(BaseEventData in_eventData)
		{
			SaveSlotsUI saveSlotUI = GetComponentInParent<SaveSlotsUI>();
			saveSlotUI.SelectUserSave(GetComponentInParent<SaveSlotsMetadataUpdate>().followSlot, false);
		}

		public override void OnSubmit(BaseEventData in_eventData)
		{
			SaveSlotsUI saveSlotUI = GetComponentInParent<SaveSlotsUI>();
			saveSlotUI.SubmitUserSave();
		}
	}
}

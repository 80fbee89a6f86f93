using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using LongStory.App;
using LongStory.Configuration;
using LongStory.Constants;
using LongStory.Flow.Menus;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.UI.Dialogues;
using LongStory.Utils;

namespace LongStory.UI
{
	/// <summary>
	/// Displays the information about available user saves, 
	/// and describes the status of the currently followed user save.
	/// </summary>
	public class SaveSlotsUI : MonoBehaviour
	{
		#region properties

		[Header("References")]
		[Tooltip("Scene base menu.")]
		public SaveSlotsMenu slotsMenu;
		[Tooltip("Script that shows the currently selected slot.")]
		public CurrentSlotUI currentSlotUI;
		[Tooltip("Elements per-slot that need to be updated on save.")]
		public SaveSlotsMetadataUpdate[] slotsMetadata;
		[Tooltip("This button is only activated after a selection has been made.")]
		public Button nextButton;

		/// <summary>
		/// INVALID_VALUE marks that no slot has been selected yet, so the first selection has no
		/// prior slot to refresh.
		/// </summary>
		private int _priorSelection = InternalSignalling.INVALID_VALUE;

		#endregion

		#region initialization
		#endregion

		#region behaviors

		/// <summary>
		/// Selects the user save in the given slot.
		/// </summary>
		/// <param name="in_slot">the slot to select.</param>
		public void SelectUserSave(int in_slot)
		{
			SelectUserSave(in_slot, true);
		}

		/// <summary>
		/// Selects the user save in the given slot.
		/// </summary>
		/// <param name="in_slot">the slot to select.</param>
		/// <param name="in_updateMetadata">If set to <c>true</c> in update metadata.</param>		
		public void SelectUserSave(int in_slot, bool in_updateMetadata)
		{
			// The range check skips the initial INVALID_VALUE and any stale index beyond the
			// metadata array.
			if(_priorSelection >= 0 && _priorSelection < slotsMetadata.Length)
			{
				slotsMetadata[_priorSelection].UpdateMetadata(false);
			}
			// The new slot is not range checked, so in_slot must index slotsMetadata when
			// in_updateMetadata is true.
			_priorSelection = in_slot;
			Settings.SaveSlot = in_slot;
			if(in_updateMetadata){
				slotsMetadata[in_slot].UpdateMetadata(true);
			}
			// don't allow odd ordering to disable the UI
			currentSlotUI.enabled = true;

			if(null != nextButton)
			{
				// do not advance if the part we're looking at is actually hidden
				if(nextButton.gameObject.activeInHierarchy && nextButton.enabled)
				{
					nextButton.interactable = true;
				}
			}
		}

		/// <summary>
		/// Saves the user's game into the given slot.
		/// </summary>
		/// <param name="in_slot">the slot to save the user's game into.</param>
		public void SaveUserSave(int in_slot)
		{
			// A confirmation is asked only when overwriting an existing save that is not the slot
			// currently being played.
			if(SaveFile.SaveExistsForSlot(in_slot)
               && in_slot != Settings.SaveSlot)
			{
				OptionBox.Show(Localizer.GetString("Overwrite this slot with\nyour current game?") ,
				() => {
					UserSaveRoutine(in_slot);
				},  null, "OK", "Cancel");
			}
			else
			{
				UserSaveRoutine(in_slot);
			}
		}

		private void UserSaveRoutine(int in_slot)
		{
			// On console the save runs only after the saving box has shown, so the save happens
			// inside its callback.
			if (RuntimePlatformHelper.IsConsole())
			{
				// no choice - we have to show saving step for console devices
				SaveBox.Show(Localizer.GetString("Saving"),
					() => { UserSave(in_slot); });
			}
			else
			{
				UserSave(in_slot);
			}
		}

		/// <summary>
		/// Every slot's metadata is refreshed with false after saving, so no slot stays
		/// highlighted.
		/// </summary>
		void UserSave(int in_slot)
		{
			Settings.SaveSlot = in_slot;
			SaveFile.SaveToSlot();
			foreach (SaveSlotsMetadataUpdate ssm in slotsMetadata)
			{
				ssm.UpdateMetadata(false);
			}
			AlertBox.Show(Localizer.GetString("Saved!"), null, "OK" );
		}

		/// <summary>
		/// Loads the user's game from the given slot.
		/// </summary>
		/// <param name="in_slot">the slot to load the user's game from.</param>
		public void LoadUserSave(int in_slot)
		{
			if(SaveFile.SaveExistsForSlot(in_slot))
			{
				OptionBox.Show(Localizer.GetString("Load the game in this slot over your current game?  Unsaved play will be lost.") , 
				() => {
					UserLoadRoutine(in_slot);
				},  null, "OK", "Cancel");
			}
		}

		void UserLoadRoutine(int in_slot)
		{
			// The slot must be set before loading because the load reads from Settings.SaveSlot.
			Settings.SaveSlot = in_slot;
			// try and find the user's data first - if not go to the auto-save point.
			if(SaveFile.LoadAutoOrUserSavePreferUser())
			{
				// The loaded state is copied to the bookmark before entering the game so play
				// resumes from it.
				SaveFile.SaveToBookmark();
				slotsMenu.GoToGame();
			}
			else
			{
				SharedUI.DisplayError("Unable to load user or auto save files.");
			}
		}

		/// <summary>
		/// Loads the auto save.
		/// </summary>
		public void LoadAutoSave()
		{
			// The prompt is shown only when the current slot has a save; otherwise nothing
			// happens.
			if(SaveFile.SaveExistsForSlot(Settings.SaveSlot))
			{
				OptionBox.Show(Localizer.GetString("Load the last autosave\nover your current game? Unsaved play will be lost.") , AutoLoadRoutine, 
				             null, "OK", "Cancel");
			}
		}

		void AutoLoadRoutine()
		{
			if(SaveFile.LoadAutoSaveOnly())
			{
				SaveFile.SaveToBookmark();
				slotsMenu.GoToGame();
			}
			else
			{
				SharedUI.DisplayError("Unable to load the autosave.");
			}
		}

		/// <summary>
		/// Erases the user's game from the given slot.
		/// </summary>
		/// <param name="in_slot">the slot to erase the user's game from.</param>
		public void EraseUserSave(int in_slot)
		{
			if(SaveFile.SaveExistsForSlot(in_slot))
			{
				OptionBox.Show(Localizer.GetString("Are you sure you want to delete the game in this slot?"), 
				() => {
					EraseRoutine(in_slot);
				}, null, "OK", "Cancel");
			}
		}

		void EraseRoutine(int in_slot)
		{
			// Metadata is refreshed twice, before and after choosing a replacement slot, so the
			// visuals reflect both the erase and any newly active slot.
			SaveFile.EraseSaveSlot(in_slot);
			// quickly update the visuals as a first pass
			foreach(SaveSlotsMetadataUpdate update in slotsMetadata)
			{
				update.UpdateMetadata(false);
			}

			// if this save had the user logged in to it, find a different save
			// that has a user on it and go to the character menu if none is found.
			if(in_slot == Settings.SaveSlot)
			{
				FindUseableSlotOrGoToCharacterMenu();
			}
			// make sure if another slot becomes active it updates as well
			foreach(SaveSlotsMetadataUpdate update in slotsMetadata)
			{
				update.UpdateMetadata(false);
			}
		}

		/// <summary>
		/// Submits a new user save to the slot.
		/// </summary>
		public void SubmitUserSave()
		{
			// Starting a new game in an occupied slot erases that slot only after confirmation.
			if(SaveFile.SaveExistsForSlot(Settings.SaveSlot))
			{
				OptionBox.Show(Localizer.GetString("Select this slot for your new game?  Saved play will be lost.") , 
				() => {
					SaveFile.EraseSaveSlot(Settings.SaveSlot);
					slotsMenu.GoToGame();
				},  null, "OK", "Cancel");
			}
			else
			{
				slotsMenu.GoToGame();
			}
		}

		/// <summary>
		/// Loop through the save slots until a save is found that has a user save in it.
		/// If none is found, be sure to go back to the character menu.
		/// </summary>
		static void FindUseableSlotOrGoToCharacterMenu()
		{
			bool foundSlot = false;
			int slot = 0;
			// Slots are scanned from 0 upward and the first slot with a save wins.
			while(!foundSlot && slot < ApplicationManager.instance.saveSystem.numberOfSlots)
			{
				if(SaveFile.SaveExistsForSlot(slot))
				{
					Settings.SaveSlot = slot;
					foundSlot = true;
					SaveFile.LoadAutoOrUserSavePreferUser();
					AlertBox.Show(Localizer.GetString("Loading from previous save slot!"), null, "OK");
				}
				slot++;
			}
			// With no saves left the player is sent to the Character scene once the alert is
			// dismissed.
			if(!foundSlot)
			{
				AlertBox.Show(Localizer.GetString("Last save slot erased,\nPlease start a new game!"), ()=>{
					SceneManager.LoadScene("Character");
				}, "OK");
			}
		}

		#endregion
	}
}

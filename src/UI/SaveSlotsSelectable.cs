/*
 * Turns a save slot into a selectable that drives SaveSlotsUI for one slot number. Selecting it
 * shows that slot as current, and submitting it loads the slot. The gamepad save or delete
 * actions, while it is selected, save to or erase the slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LongStory.Gamepad;

namespace LongStory.UI
{
    public class SaveSlotsSelectable : Selectable, ISubmitHandler
    {
        [Header("Configuration")]
        [Tooltip("Metadata Updater")]
        public SaveSlotsMetadataUpdate metadata;

        [Tooltip("Save Slots UI")]
        public SaveSlotsUI saveSlotsUI;
        private int _slot = 0;

        protected override void Start()
        {
            base.Start();
            metadata = GetComponent<SaveSlotsMetadataUpdate>();
            saveSlotsUI = GetComponentInParent<SaveSlotsUI>();
            // Start replaces any inspector-set references and reads the slot number once, so a
            // later change to followSlot is not picked up.
            _slot = metadata.followSlot;
        }

        private void Update()
        {
            // Save is checked first, so if both actions fire in one frame only the save runs.
            if (null != EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
                if (LongStoryGamepad.Actions.SaveGame.WasPressed)
                    saveSlotsUI.SaveUserSave(_slot);
                else if (LongStoryGamepad.Actions.DeleteGame.WasPressed)
                    saveSlotsUI.EraseUserSave(_slot);
        }

        public override void OnSelect(BaseEventData in_eventData)
        {
            base.OnSelect(in_eventData);
            saveSlotsUI.currentSlotUI.IndicateSlot(_slot);
        }

        void ISubmitHandler.OnSubmit(BaseEventData in_eventData)
        {
            saveSlotsUI.LoadUserSave(_slot);
        }
    }
}

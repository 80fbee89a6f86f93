/*
 * Makes the autosave entry selectable on the save-slots screen. While it is the selected object,
 * the LoadGame gamepad action loads the autosave through the SaveSlotsUI found under this object's
 * parent. Selecting it marks the autosave in the current-slot display and dims the save and delete
 * instructions to half opacity. Deselecting restores them to full.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LongStory;
using LongStory.Gamepad;
using LongStory.Serialization;
using LongStory.UI;

public class SaveAutoSlotSelectable : Selectable
{
    [Tooltip("Script that shows the currently selected slot.")]
    public CurrentSlotUI currentSlotUI;

    [Tooltip("Script that shows the switch instructions for saving.")]
    public CanvasGroup saveInstructions;

    [Tooltip("Script that shows the switch instructions for deleting.")]
    public CanvasGroup deleteInstructions;


    private void Update()
    {
        // Input polling is skipped until the gamepad actions exist.
        if (LongStoryGamepad.Actions == null)
            return;

        if (LongStoryGamepad.Actions.LoadGame.WasPressed && EventSystem.current.currentSelectedGameObject == gameObject)
            transform.parent.GetComponentInChildren<SaveSlotsUI>().LoadAutoSave();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        currentSlotUI.IndicateAutosave();
        saveInstructions.alpha = .5f;
        deleteInstructions.alpha = .5f;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        saveInstructions.alpha = 1f;
        deleteInstructions.alpha = 1f;
    }
}

/*
 * Enables the Highlight image when this object is selected and disables it on deselect. Until the
 * first event, the image keeps whatever state the scene gives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LongStory.Gamepad;

public class ShowImageIfSelected : MonoBehaviour,
    IDeselectHandler
    , ISelectHandler
{
    [Header("References")]
    [Tooltip("The UI Image to be shows when selected.")]
    public Image Highlight;

    public void OnSelect(BaseEventData eventData)
    {
        Highlight.enabled = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Highlight.enabled = false;
    }
}

/*
 * Switches this object's Toggle on whenever the object becomes selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleOnSelect : MonoBehaviour, ISelectHandler
{
    public void OnSelect(BaseEventData eventData)
    {
        GetComponent<Toggle>().isOn = true;
    }
}

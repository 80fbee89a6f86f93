/*
 * When this toggle-group container is selected, it passes the selection one frame later to the
 * first child toggle that is on. If no toggle is on, selection stays on the container.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class SelectableToggleGroupPassthrough : Selectable
{
    public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        base.OnSelect(eventData);
        var toggles = GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggles)
            if (toggle.isOn)
            {
                StartCoroutine(SelectToggle(toggle));
                break;
            }
    }

    private IEnumerator SelectToggle(Toggle toggle)
    {
        yield return null;
        toggle.Select();
    }
}

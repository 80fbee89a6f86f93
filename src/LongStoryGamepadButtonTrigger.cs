/*
 * Lets a gamepad action press a UI Button. Each frame, while the button is interactable, enabled
 * and active and no popup is showing, the action named by ActionName is looked up. If it was just
 * pressed, the button's click is invoked one frame later. The subclass also makes the button
 * non-interactable while any listed object is selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LongStory.Gamepad;
using LongStory.UI.Dialogues;

[RequireComponent(typeof(Button))]
public class LongStoryGamepadButtonTrigger : MonoBehaviour
{
    [Header("InControl Mapping")]
    public string ActionName = string.Empty;
    private Button button;

    private void Start()
    {
        button = GetComponent<Button>();
    }

    protected virtual void Update()
    {
        if (button.interactable && button.enabled && button.gameObject.activeInHierarchy &&
            !PopupBase.IsDisplayingPopup())
            if (LongStoryGamepad.Actions.GetPlayerActionByName(ActionName).WasPressed)
                StartCoroutine(WaitFrameForExecution());
    }

    private IEnumerator WaitFrameForExecution()
    {
        // Yielding once delays the click to the frame after the press was detected.
        yield return null;
        button.onClick.Invoke();
    }
}

/// <summary>
/// The ignore list is checked against the EventSystem's current selection every frame.
/// </summary>
public class LongStoryGamepadButtonTriggerIgnoreObject : LongStoryGamepadButtonTrigger
{
    [Tooltip("Ignore input is any of the provided game objects are selected.")]
    public System.Collections.Generic.List<GameObject> ignoreIfSelected =
        new System.Collections.Generic.List<GameObject>();

    private Button _button;

    protected override void Update()
    {
        if (ShouldListenForInput())
        {
            // The base Update requires interactable, so setting it here decides whether the
            // gamepad action is heard at all.
            _Button.interactable = true;
            base.Update();
        }
        else _Button.interactable = false;
    }

    private bool ShouldListenForInput()
    {
        return !ignoreIfSelected.Contains(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
    }

    /// <summary>
    /// Fetches the Button lazily, because the base class's field is private and is only set in its
    /// Start.
    /// </summary>
    private Button _Button
    {
        get
        {
            if (null == _button) _button = GetComponent<Button>();
            return _button;
        }
    }
}

using LongStory.App;

using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Gamepad
{
    /// <summary>
    /// Object with this script allows the Story to be advanced iff CanAdvanceStoryViaUI() in GameController does. 
    /// 
    /// This aligns the action to call the advancement to the button's onClick() event. Normally when a story's 
    /// advancement is blocked, no animated next button appears, nor does the story advance. By placing this
    /// script on a subobject together with a button component, the script will manually call the story 
    /// advancement so the script doesn't depend on the button component's onClick call. 
    /// 
    /// Here, only the story advancement is called. No other functional click events on the button with this script 
    /// goes through this script.
    /// </summary>
    public class AdvanceGameWithButton : MonoBehaviour
    {
        /// <summary>
        /// Phone send button. It is triggered on each click, on top of any story advancement.
        /// </summary>
        [Header("References")]
        [Tooltip("Highest level object of phone display.")]
        public GameObject PhoneDisplay;
        [Tooltip("The button to send scripted responses in the phone UI")]
        public Button PhoneSendButton;
        [Tooltip("The main GameController")]
        public GameController GameController;

        void OnEnable()
        {
            // The listener is added on enable and removed on disable, so it is never registered
            // twice across enable cycles.
            GetComponent<Button>().onClick.AddListener(AdvanceGame);
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(AdvanceGame);
        }

        /// <summary>
        /// When the button is clicked, if the story can be advanced then advance it.
        /// </summary>
        private void AdvanceGame()
        {
            // Both checks run independently. One click can advance the story and also press the
            // phone send button.
            if (GameController.CanAdvanceStoryViaUI())
            {
                GameController.RequestAdvanceStoryViaUI();
            }

            //Special case: if the main phone UI is showing and has a send button, automatically 
            //  advance the story when the end of the scripted responses are reached.

            //Note: when the send phone button has this behavior, it doesn't send the selected scripted reponse to the text window automatically,
            //so it's easy to overwrite it in a VN input window before the end.
            if (PhoneDisplay.activeInHierarchy && PhoneSendButton.gameObject.activeSelf && PhoneSendButton.interactable)
            {
                PhoneSendButton.onClick.Invoke();
            }
        }
    }
}

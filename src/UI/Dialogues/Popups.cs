/*
 * Shows modal popups built from prefabs in Resources: OptionBox offers one or two buttons, and
 * SaveBox fills a progress bar for a fixed time and then closes itself. Each Show instantiates its
 * prefab under the first Canvas found and fills in the text. On console platforms it also pushes
 * the current UI selection onto a stack shared by every popup before moving focus into the box.
 * CloseBox is the one exit: it detaches the button listeners, restores the saved selection, runs
 * the caller's callback and destroys the box.
 */
using System;
using System.Collections.Generic;
using LongStory.Localization;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI.Dialogues
{
    public class PopupBase : MonoBehaviour
    {
        [Header("References")]
        [Tooltip("The text object that displays the primary message.")]
        public Text message;
        [Tooltip("The button that corresponds to the default action.")]
        public Button button1;
        [Tooltip("The buttonface that corresponds to the default action.")]
        public Text button1Title;
        [Tooltip("The button that corresponds to an optional action.")]
        public Button button2;
        [Tooltip("Buttonface that corresponds to an optional action.")]
        public Text button2Title;

        /// <summary>
        /// Shared by every popup, so nested popups hand focus back in reverse order; it is only
        /// pushed and popped on console platforms.
        /// </summary>
        protected static Stack<GameObject> previousSelection = new Stack<GameObject>();

        protected static void InitializeSelectedPopupObject(GameObject in_toSelect)
        {
            if (RuntimePlatformHelper.IsConsole())
            {
                previousSelection.Push(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(in_toSelect);
            }
        }

        protected static void PopCurrentSelection()
        {
            if (RuntimePlatformHelper.IsConsole())
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(previousSelection.Count > 0 ? previousSelection.Pop() : null);
        }

        protected static void CloseBox(PopupBase in_box, Action in_onComplete = null)
        {
            // Listeners are removed first because Destroy only takes effect at the end of the
            // frame, so another click before then could run the callback again.
            if (null != in_box.button1) in_box.button1.onClick.RemoveAllListeners();
            if (null != in_box.button2) in_box.button2.onClick.RemoveAllListeners();

            PopCurrentSelection();
            
            if (null != in_onComplete)
                in_onComplete();

            Destroy(in_box.gameObject);
        }

        public static bool IsDisplayingPopup()
        {
            // Pushes happen only on consoles, so this is always false on other platforms.
            return previousSelection.Count > 0;
        }
    }

    public class OptionBox : PopupBase
    {
        private const string OPTION_BOX_PREFAB_NAME = "OptionBox";

        public static void Show(string in_message, Action in_button1Action, Action in_button2Action = null, string in_button1Title = "OK", string in_button2Title = "Cancel")
        {
            // Only the first action is required; a null second action just closes the box, because
            // CloseBox skips a null callback.
            if (null == in_button1Action) throw new System.ArgumentNullException();

            OptionBox boxPrefab = Resources.Load<OptionBox>(OPTION_BOX_PREFAB_NAME);
            OptionBox _instance = Instantiate(boxPrefab, FindObjectOfType<UnityEngine.Canvas>().transform);

            _instance.message.text = in_message;
            _instance.button1Title.text = Localizer.GetString(in_button1Title);
            // Only the default titles are localized; custom titles are shown as given.
            _instance.button1Title.text = (in_button1Title == "OK") ? (Localizer.GetString(in_button1Title)) : (in_button1Title);
            _instance.button2Title.text = (in_button2Title == "Cancel") ? (Localizer.GetString(in_button2Title)) : (in_button2Title);
            _instance.button1.onClick.AddListener(() => CloseBox(_instance, in_button1Action));
            _instance.button2.onClick.AddListener(() => CloseBox(_instance, in_button2Action));

            // On consoles, focus moves to the default button.
            InitializeSelectedPopupObject(_instance.button1.gameObject);
        }
    }

    public class SaveBox : PopupBase
    {
        [Header("References")]
        public Image saveFillProgress;
        public Selectable cursorHolder;

        private const string SAVE_BOX_PREFAB_NAME = "SaveBox";
        private const float SAVE_FILL_TIME = 8f;
        /// <summary>
        /// Width of the full bar; at 2 of 8 seconds the fill is 342 * 2 / 8 = 85.5 units.
        /// </summary>
        private const int SAVE_FILL_FULL_SIZE = 342;

        private bool _complete = false;
        private Action _onComplete = null;
        /// <summary>
        /// Guards so CloseBox runs only once after the coroutine sets _complete.
        /// </summary>
        private bool _destroying = false;

        public static void Show(string in_message, Action in_onComplete = null)
        {
            SaveBox boxPrefab = Resources.Load<SaveBox>(SAVE_BOX_PREFAB_NAME);
            SaveBox box = Instantiate(boxPrefab, FindObjectOfType<UnityEngine.Canvas>().transform);
            box.message.text = in_message;

            // On consoles, focus moves to the cursor holder rather than to a button.
            InitializeSelectedPopupObject(box.cursorHolder.gameObject);

            // Runs on the box itself, so the coroutine stops if the box is destroyed.
            box.StartCoroutine(WaitForSave(box, in_onComplete));
        }

        private void Update()
        {
            if (_complete && !_destroying)
            {
                _destroying = true;
                CloseBox(this, _onComplete);
            }
        }

        private static System.Collections.IEnumerator WaitForSave(SaveBox in_box, Action in_onComplete)
        {
            float _timer = 0f;
            in_box._onComplete = in_onComplete;
            while (_timer < SAVE_FILL_TIME)
            {
                // Clamping makes the last step land exactly on 8 seconds, so the bar ends full and
                // the loop exits.
                _timer = Mathf.Clamp(_timer + Time.deltaTime, 0f, SAVE_FILL_TIME);
                in_box.saveFillProgress.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SAVE_FILL_FULL_SIZE * _timer / SAVE_FILL_TIME);
                yield return null;
            }
            in_box._complete = true;
        }
    }
}

/*
 * Show creates an AlertBox from a Resources prefab under the Canvas found in the scene. It sets
 * the message and button title and wires the button to CloseBox with the optional action. Initial
 * selection is then handed to PopupBase.InitializeSelectedPopupObject.
 */
using System;

using LongStory.Localization;
using LongStory.UI;

using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI.Dialogues {
    public class AlertBox : PopupBase {

        // STATIC

        private const string ALERT_BOX_PREFAB_NAME = "AlertBox";

        public static void Show(string in_message, Action in_buttonAction = null, string in_buttonTitle = "OK") {
            var alertBoxPrefab = Resources.Load<AlertBox>(ALERT_BOX_PREFAB_NAME);
            // FindObjectOfType returns whichever active Canvas it finds first, so with several
            // canvases the parent is not chosen by this code.
            var _instance = Instantiate(alertBoxPrefab, FindObjectOfType<Canvas>().transform);

            _instance.message.text = in_message;
            // Only the default "OK" title is passed through the Localizer; any other title is
            // shown exactly as given.
            _instance.button1Title.text = in_buttonTitle == "OK" ? Localizer.GetString(in_buttonTitle) : in_buttonTitle;
            _instance.button1.onClick.AddListener(() => {
                // The action, which may be null, is passed to CloseBox along with this instance.
                CloseBox(_instance, in_buttonAction);
            });
            InitializeSelectedPopupObject(_instance.button1.gameObject);
        }
    }
}

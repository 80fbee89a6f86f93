/*
 * Game-scene menu actions: returning to the last bookmark, toggling conversation skipping, and
 * ending a demo. Start attaches EndDemo to DemoTimer.DemoTimeUp, removing it first, and OnDestroy
 * detaches it. GoToLastBookmark hides and clears the phone display when in phone mode before
 * loading.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using LongStory.Audio;
using LongStory.App;
using LongStory.Demo;
using LongStory.Flow.Menus;
using LongStory.Serialization;
using LongStory.UI;
using LongStory.UI.Dialogues;
using LongStory.Utils;

namespace LongStory.Flow.Menus
{
    public class GameMenu : SceneBase
    {
        public static event EventHandler ResetChoiceUI;

        [Header("Configuration")]
        [Tooltip("The message displayed to the player when a demo session ends.  Note that this message is not localized.")]
        public string endDemoMessage;

        [Header("References")]
        [Tooltip("The game controller.")]
        public GameController game;
        [Tooltip("A black overlay.")]
        public RawImage blackScreen;

        public void Start()
        {
            androidBackButtonCallback = GoToOptions;
            DemoTimer.DemoTimeUp -= EndDemo; // Unsubscribe first, to prevent double-subbing.
            DemoTimer.DemoTimeUp += EndDemo;
        }

        void OnDestroy()
        {
            // The event is static, so a menu that is gone leaves it.
            DemoTimer.DemoTimeUp -= EndDemo;
        }

        public void GoToLastBookmark()
        {
            // Clicks are blocked first and turned back on only after the bookmark loads, so a
            // failed load leaves advancing off with the error shown.
            game.allowClickToAdvance = false;

            if(SaveFile.DisplayMode == Constants.DisplayModes.PHONE)
            {
                SharedUI.HidePhone(game.phoneDisplay);
                game.phoneDisplay.ClearAllMessages();
            }

            if(SaveFile.LoadAndEraseBookmark())
            {
                AudioManager.instance.PlayLastGameAudio();
                game.allowClickToAdvance = true;
                GoToGame();
            }
            else
            {
                SharedUI.DisplayError("Unable to load bookmark.");
            }
        }

        public void ToggleSkipConversations()
        {
            Settings.ToggleSkipConversations();
        }

        /// <summary>
        /// Click advancing is stopped before the alert appears; its OK button calls GoToMainMenu.
        /// </summary>
        void EndDemo()
        {
            game.allowClickToAdvance = false;
            AlertBox.Show(endDemoMessage, GoToMainMenu, "OK");
        }
    }
}

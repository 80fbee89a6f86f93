/*
 * Main menu scene. On start it plays the theme and enables Continue and Save Slots only when the
 * current save slot holds a save. If ApplicationManager has not finished initializing, that check
 * waits for its initialization event. Continue loads a save, writes a bookmark and moves to the
 * Game scene, or shows an error if loading fails. The debug helpers switch the language or jump
 * straight into a debug script.
 */
using LongStory.App;
using LongStory.Audio;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.Utils;

using System;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Flow.Menus
{
    public class MainMenu : SceneBase
    {
        [Header("References")]
        [Tooltip("Continues the last played game.")]
        public Button continueButton;
        [Tooltip("Presents the Save Slot menu to choose a saved game.")]
        public Button saveSlotsButton;
        [Tooltip("Ends and exits the game.")]
        public Button quitButton;

        /// <summary>
        /// True only while SetUpMainMenu is subscribed to the static OnInitializeCompleted event,
        /// so OnDestroy unsubscribes exactly when Start subscribed.
        /// </summary>
        private bool _needsEventCleanup = false;

        void Start()
        {
            // Back on this menu quits, which also erases the bookmark through QuitApplication.
            androidBackButtonCallback = QuitApplication;
            AudioManager.instance.PlayAudio("theme");

            if (ApplicationManager.instance.isInitialized)
            {
                SetUpMainMenu(this, null);
            }
            else
            {
                // The event is static and outlives this scene, so the handler has to be removed in
                // OnDestroy or the event would keep calling into a destroyed menu.
                ApplicationManager.OnInitializeCompleted += SetUpMainMenu;
                _needsEventCleanup = true;
            }
        }

        /// <summary>
        /// Has the EventHandler shape so it can serve as the event handler, and Start also calls it
        /// directly with null arguments. Both buttons follow the same test, so with no save in the
        /// slot neither can be used.
        /// </summary>
        void SetUpMainMenu(object in_sender, EventArgs in_eventArguments)
        {
            Debug.Log("<color=yellow>currentSaveSlot: " + Settings.SaveSlot + "</color>");
            if (SaveFile.SaveExistsForSlot(Settings.SaveSlot))
            {
                continueButton.interactable = true;
                saveSlotsButton.interactable = true;
            }
            else
            {
                continueButton.interactable = false;
                saveSlotsButton.interactable = false;
            }
        }

        void OnDestroy()
        {
            if (_needsEventCleanup)
            {
                ApplicationManager.OnInitializeCompleted -= SetUpMainMenu;
            }
        }

        /// <summary>
        /// Button event to show an advertisement.
        /// </summary>
        public void WatchVideo()
        {
            Ads.AdManager.instance.ShowAd();
        }

        /// <summary>
        /// Override button event to go to the Game scene after loading game state.
        /// If something went wrong loading the game state, doesn't advance.
        /// </summary>
        public override void GoToGame()
        {
            if (SaveFile.LoadAutoOrUserSavePreferAuto())
            {
                AudioManager.instance.PlayLastGameAudio();
                // Written after the load succeeds and before the scene switch, so the bookmark
                // captures the state just loaded.
                SaveFile.SaveToBookmark();
                base.GoToGame();
            }
            else
            {
                SharedUI.DisplayError("Could not load either auto or user save files.");
            }
        }

        #region Debug Helpers

        public void SetLanguageToEnglish()
        {
            // Sets both the Settings value and the Localizer so the two stay in step.
            Settings.Language = "en";
            Localizer.SetUp("en");
        }

        public void SetLanguageToChinese()
        {
            Settings.Language = "zh";
            Localizer.SetUp("zh");
        }

        public void GoToTestScripts()
        {
            // Points SaveFile at a fixed debug script and calls the base scene switch, which skips
            // the save loading done in GoToGame above.
            SaveFile.BaseURL = "debug";
            SaveFile.Filename = "dx_main";
            AudioManager.instance.SilenceAudio();
            base.GoToGame();
        }

        #endregion
    }
}

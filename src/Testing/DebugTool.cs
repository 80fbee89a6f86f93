/*
 * Drives the debug panel. Its buttons erase saves or settings and then reload the main menu, or
 * flip debug and settings flags. The static hotkey methods reach the live panel through two static
 * delegates. Each instance adds its own handlers to these in Awake and removes them in OnDestroy.
 * The panel also holds the shared variable editor's references, which DebugVarsInputField fills in
 * when a row is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using LongStory.App;
using LongStory.Utils;
using LongStory.Serialization;

namespace LongStory.Testing {

    public class DebugTool : MonoBehaviour {

        private GameController _game;
        /// <summary>
        /// These handlers are static so the static hotkey methods can reach an instance. Every
        /// instance that has run Awake is subscribed, so with two panels alive one hotkey press
        /// toggles both.
        /// </summary>
        private static Action _toggleDebugToolActiveHandler;
        private static Action _toggleDebugUIVisibleHandler;

        [Header("References")]
        public GameObject debugWarningPanel;
        public GameObject debugOverlayPanel;
        public Text variableDebugDisplay;
        public GameObject variableDebugContent;
        public GameObject variableDebugScrollView;
        public GameObject variableDebugEditor;
        public Text variableDebugEditorName;
        public Text variableDebugEditorOldValue;
        public InputField variableDebugEditorNewValue;
        /// <summary>
        /// DebugVarsInputField.EditGivenVariable replaces this with a callback that writes into the
        /// clicked row's value text.
        /// </summary>
        public DebugVarsInputField.UpdateButtonDisplayDelegate updateButtonDisplay;

        #region Unity Methods
        private void Awake() {
            _game = FindObjectOfType<GameController>();
            _toggleDebugToolActiveHandler += ToggleDebugToolActive;
            _toggleDebugUIVisibleHandler += ToggleDebugUIVisible;
        }

        private void OnDestroy() {
            _toggleDebugToolActiveHandler -= ToggleDebugToolActive;
            _toggleDebugUIVisibleHandler -= ToggleDebugUIVisible;
        }
        #endregion

        public void ClearSaves() {
            SaveFile.EraseAllSaveSlots();
            // Both reset methods end by loading the MainMenu scene after their data is removed.
            SceneManager.LoadScene("MainMenu");
        }

        public void ClearSettings() {
            Settings.DeleteSettingsFile();
            // The settings file is deleted before Reset runs.
            Settings.Reset();
            SceneManager.LoadScene("MainMenu");
        }

        public void ToggleDisableSaving() {
            DebugSettings.ToggleDisableSaving();
        }

        public void ToggleLoadStoryFromStart() {
            DebugSettings.ToggleLoadStoryFromStart();
        }

        public void ToggleSkipConversations() {
            Settings.ToggleSkipConversations();
        }

        /// <summary>
        /// While the tool is active, story input is blocked and the overlay shows.
        /// </summary>
        public void ToggleDebugToolActive() {
            DebugSettings.debugToolActive = !DebugSettings.debugToolActive;
            // The overlay's visibility is set from the flag just written, so the two stay in step
            // only while this method is the one changing them.
            debugOverlayPanel.SetActive(DebugSettings.debugToolActive);
        }
        
        public static void ToggleDebugToolActiveViaHotKey() {
            // This is null when no instance has subscribed, for example before any Awake or after
            // every panel is destroyed. In that case the hotkey does nothing.
            if (_toggleDebugToolActiveHandler != null) {
                _toggleDebugToolActiveHandler.Invoke();
            } 
        }

        private void ToggleDebugUIVisible() {
            // This toggles against the panel's own activeSelf rather than a stored flag.
            debugWarningPanel.SetActive(!debugWarningPanel.activeSelf);
        }

        public static void ToggleDebugUIVisibleViaHotKey() {
            if (_toggleDebugUIVisibleHandler != null) {
                _toggleDebugUIVisibleHandler.Invoke();
            } 
        }
    }
}

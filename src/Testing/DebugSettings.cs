/*
 * Holds debug switches as static state. SaveFile checks DisableSaving before writing any file, and
 * each toggle reports its new state through DebugMessage. The setters are private, so the two
 * toggle methods are the only way to change the switches from outside. DebugMessage looks up a
 * GameController once and caches it; while none exists, each call searches again and falls back to
 * the Unity log.
 */
using LongStory.App;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.Testing
{
    public static class DebugSettings
    {
        #region Variables
        /// <summary>
        /// Compared with Unity's overloaded null check, so a destroyed controller counts as missing
        /// and is looked up again.
        /// </summary>
        private static GameController _game;

        private static bool _disableSaving;
        public static bool DisableSaving
        {
            get => _disableSaving;
            private set
            {
                _disableSaving = value;
                DebugMessage(value ? "Saving disabled" : "Saving enabled");
            }
        }

        private static bool _loadStoryFileFromStartPosition;
        public static bool LoadStoryFileFromStartPosition
        {
            get => _loadStoryFileFromStartPosition;
            private set
            {
                _loadStoryFileFromStartPosition = value;
                DebugMessage(value ? "Load files from start: on" : "Load files from start: off");
            }
        }

        /// <summary>
        /// DebugScriptButton clears this before it loads the Game scene.
        /// </summary>
        public static bool debugToolActive;
        #endregion

        #region Class Methods
        public static void ToggleDisableSaving()
        {
            DisableSaving = !DisableSaving;
        }

        public static void ToggleLoadStoryFromStart()
        {
            LoadStoryFileFromStartPosition = !LoadStoryFileFromStartPosition;
        }

        /// <summary>
        /// Shown on the debug tool's status text while a game is loaded, logged otherwise.
        /// </summary>
        public static void DebugMessage(string in_message)
        {
            if (_game == null)
                _game = Object.FindObjectOfType<GameController>();

            if (_game != null)
                SharedUI.DisplayDebugStatus(in_message, _game.debugTool.variableDebugDisplay);
            else
                Debug.Log(in_message);
        }

        #endregion
    }
}

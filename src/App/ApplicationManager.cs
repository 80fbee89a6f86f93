/*
 * Sets up the framework on launch and holds the shared configuration assets that other managers
 * read through the static instance, such as the ads-unavailable message AdManager shows. Start
 * runs a fixed sequence: file access, first-run detection, settings load, save load, then the
 * OnInitializeCompleted event. Only after that does it mark the manager initialized. The first-run
 * answer is kept in a static field that callers can query or clear.
 */
using UnityEngine;
using LongStory.Configuration;
using LongStory.Serialization;
using LongStory.Utils;
using System;
using UnityEngine.SceneManagement;

namespace LongStory.App
{
    /// <summary>
    /// Class for handling major setup and responding to application-level events.
    /// </summary>
    public class ApplicationManager : MonoBehaviour
    {
        #region Event Declarations

        /// <summary>
        /// Event for when settings and saved game loading have completed.
        /// This can be used to handle menu item activation or deactivation.
        /// </summary>
        public static event EventHandler OnInitializeCompleted;

        #endregion

        #region Public Variables

        public static bool debug = false;

        /// <summary>
        /// Stays false while OnInitializeCompleted handlers run, since it is set only after the
        /// event has been raised.
        /// </summary>
        [Tooltip("Set programmatically.  If true, this manager is ready for use.")]
        public bool isInitialized = false;

        [Header("Singleton")]
        [Tooltip("Set programmatically, for use only via code.")]
        public static ApplicationManager instance;

        [Header("Game Configuration References")]
        [Tooltip("Scriptable Object containing character configurations.")]
        public Characters characters;
        [Tooltip("Scriptable Object containing episode configurations.")]
        public Episodes episodes;
        [Tooltip("Scriptable Object containing prefab and directory configurations.")]
        public ProjectLayout projectLayout;
        [Tooltip("Scriptable Object containing saved game configurations.")]
        public SaveSystem saveSystem;
        [Tooltip("Scriptable Object containing audio configurations.")]
        public Sound sound;
        [Tooltip("Scriptable Object containing timing (for animation, etc.) configurations.")]
        public Timing timing;
        [Tooltip("Scriptable Object containing error handling configurations.")]
        public ErrorHandling errorHandling;

        #endregion

        #region Private Variables

        /// <summary>
        /// Holds whether the settings file was missing at startup; nothing in Start checks it
        /// again.
        /// </summary>
        private static bool _isFirstRun;

        #endregion

        #region Main Methods

        private void Awake()
        {
            if (!instance)
            {
                instance = this;

                DontDestroyOnLoad(gameObject);
            }
            else Destroy(this);
        }

        private void Start()
        {
            Debug.Log("<color=green>Initializing Example Studio VN Framework.</color>");
            Debug.Log("<color=green>Now: " + System.DateTime.Now + "</color>");

            // Initialized before FileIO.PersistentDataPath is read on the next line.
            FileIO.Initialize();

            Debug.Log("<color=green>Player persistent data path: " + FileIO.PersistentDataPath + "</color>");

            // This check runs before Settings.LoadOrReset, so it reflects whether the settings
            // file existed at launch, not after loading.
            initFirstRunCheck();

            Settings.LoadOrReset();
            SaveFile.LoadAutoOrUserSavePreferAuto();

            // The null check skips raising the event when nothing has subscribed; handlers receive
            // this manager as the sender and null event args.
            if (null != OnInitializeCompleted)
            {
                OnInitializeCompleted(this, null);
            }

            isInitialized = true;
        }

        #endregion

        #region Session and First Run

        public static bool IsFirstRun()
        {
            return _isFirstRun;
        }

        /// <summary>
        /// Only clears the in-memory flag. Nothing is written here, so the next launch decides
        /// again from whether the settings file is missing.
        /// </summary>
        public static void SetNotFirstRun()
        {
            _isFirstRun = false;
        }

        private static void initFirstRunCheck()
        {
            _isFirstRun = Settings.SettingsFileIsMissing();
        }

        #endregion
    }
}

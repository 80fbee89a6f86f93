/*
 * Routes the entry scene. It sets the Android back button to quit, then goes to the intro on a
 * first run and to the main menu otherwise.
 */
using UnityEngine;

using LongStory.App;

namespace LongStory.Flow
{
    public class FirstRunHandler : NavigationBase
    {
        [Header("Configuration")]
        [Tooltip("When true, if the game is run in debug-mode, all settings will be erased before launching.")]
        public bool wipeSettingsForQA;

        void Start()
        {
            androidBackButtonCallback = QuitApplication;

            if(ApplicationManager.IsFirstRun())
            {
                GoToIntro();
            }
            else
            {
                GoToMainMenu();
            }
        }
    }
}

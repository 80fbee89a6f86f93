/*
 * Base behaviour for scene scripts. Each virtual GoTo method loads one scene by name, and
 * subclasses override them to add checks or setup before calling the base. The class also holds
 * the Back-button handler that Update invokes on Escape in the Game scene, quit and settings
 * helpers, and a one-frame-delayed gamepad selection for consoles.
 */
using LongStory.Testing;
using LongStory.Utils;

using DeadMosquito.AndroidGoodies;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LongStory.Flow
{
    public class NavigationBase : MonoBehaviour
    {
        [Tooltip("Scene Default Selectable for Gamepad Support.")]
        public Selectable firstSelected;
        [Tooltip("Handler for the system Back button on Android platforms.")]
        protected System.Action androidBackButtonCallback;

        /// <summary>
        /// Each loader uses single-scene LoadScene, which unloads the current scene. The scene name
        /// must be in the build's scene list.
        /// </summary>
        public virtual void GoToCharacter()
        {
            SceneManager.LoadScene("Character");
        }

        public virtual void GoToEpisodes()
        {
            SceneManager.LoadScene("Episodes");
        }

        public virtual void GoToGallery()
        {
            SceneManager.LoadScene("Gallery");
        }

        public virtual void GoToGame()
        {
            SceneManager.LoadScene("Game");
        }

        public virtual void GoToIntro()
        {
            SceneManager.LoadScene("IntroDialogue");
        }

        public virtual void GoToLaunch()
        {
            SceneManager.LoadScene("Launch");
        }

        public virtual void GoToMainMenu()
        {
            SceneManager.LoadScene("MainMenu");
        }

        public virtual void GoToOptions()
        {
            SceneManager.LoadScene("Options");
        }

        public virtual void GoToSaveSlots()
        {
            SceneManager.LoadScene("SaveSlots");
        }

        public virtual void GoToSelectSlots()
        {
            SceneManager.LoadScene("SelectSaveSlot");
        }

        /// <summary>
        /// Erases the current bookmark and quits the application.
        /// </summary>
        public void QuitApplication()
        {
            Serialization.SaveFile.EraseBookmark();
            Application.Quit();
        }

        public void OpenApplicationSettings()
        {
            AGSettings.OpenApplicationDetailsSettings(AGDeviceInfo.GetApplicationPackage());
            // Quits right after opening the settings page, so the bookmark is erased just as in
            // QuitApplication.
            QuitApplication();
        }

        public void OpenURL(string in_url)
        {
            Application.OpenURL(in_url);
        }

        void Update()
        {
            // Escape is the key Unity reports for the Android Back button. Only the scene named
            // Game reacts here, and only while the debug tool is inactive, so a callback set by
            // another scene is not run from this check.
            if (SceneManager.GetActiveScene().name == "Game" && !DebugSettings.debugToolActive)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (androidBackButtonCallback != null)
                    {
                        androidBackButtonCallback();
                    }
                }
            }
        }

        protected virtual void SetFirstSelectable()
        {
            if (RuntimePlatformHelper.IsConsole())
            {
                // Runs only on console platforms; elsewhere nothing is preselected.
                StartCoroutine(SetSelectionAfterFrame(firstSelected));
            }
        }

        private IEnumerator SetSelectionAfterFrame(Selectable in_selection)
        {
            //It's important all Awakes and Starts. Otherwise sequencing goes wrong. Hence coroutine.
            yield return null;
            if (EventSystem.current != null)
            {
                // Clearing first makes Select raise its selection events even when the target was
                // already the selected object.
                EventSystem.current.SetSelectedGameObject(null); //clear Unity's weird memory.
                if (in_selection != null) in_selection.Select();
            }
        }
    }
}

using LongStory.App;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LongStory.Serialization
{
    /// <summary>
    /// Persists across scenes and saves whenever a scene closes, the app pauses, or it quits.
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        #region Standard Methods
        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneUnloaded(Scene in_scene)
        {
            // Leaving a menu scene saves only settings; leaving the game scene writes the
            // autosave.
            if (in_scene.name == "SelectSaveSlot" ||
                in_scene.name == "SaveSlots" ||
                in_scene.name == "Options" ||
                in_scene.name == "Episodes")
            {
                Settings.Save();
            }
            else if (in_scene.name == "Game")
                SaveFile.Autosave();
        }

        //Invoked when the application is paused or resumed; the pauseStatus parameter is true when the game is paused and false when the game is resumed. Note that the on-screen warning that appears when the application "shuts down" without notice will keep the game paused until the player presses Quit or Resume.
        private void OnApplicationPause(bool in_gameIsInactive)
        {
            // Saving runs on both pause and resume, and only while the game scene is active.
            if (SceneManager.GetActiveScene().name == "Game")
            {
                SaveFile.Autosave();
                SaveFile.FlushBookmarkToFile();
            }
        }

        private void OnApplicationQuit()
        {
            if (SceneManager.GetActiveScene().name == "Game")
            {
                SaveFile.Autosave();
                SaveFile.FlushBookmarkToFile();
            }
        }
        #endregion
    }
}

/*
 * Debug button that jumps straight into the story script named on its label. It selects that
 * episode's record, sets the file and position 0, silences audio, closes the debug tool and loads
 * the Game scene.
 */
using LongStory.Audio;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LongStory.Testing
{
    public class DebugScriptButton : MonoBehaviour
    {
        #region Class Methods
        public void LoadGivenScript()
        {
            Text buttonText = gameObject.GetComponentInChildren<Text>();

            // The label is read as episode URL/filename, so "episode2/intro" selects episode2 and
            // the file intro.
            string[] splitFilename = buttonText.text.Split('/');
            SaveFile.BaseURL = splitFilename[0];
            SaveFile.Filename = splitFilename[1];
            SaveFile.PositionInFile = "0";

            AudioManager.instance.SilenceAudio();

            DebugSettings.debugToolActive = false;
            SceneManager.LoadScene("Game");
        }
        #endregion
    }
}

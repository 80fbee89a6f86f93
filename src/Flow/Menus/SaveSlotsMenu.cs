using LongStory.Audio;
using LongStory.Configuration;
using LongStory.Serialization;

using UnityEngine.SceneManagement;

namespace LongStory.Flow.Menus
{
    /// <summary>
    /// One component serves both the SaveSlots and SelectSaveSlot scenes, and it branches on the
    /// active scene name.
    /// </summary>
    public class SaveSlotsMenu : SceneBase
    {
        /// <summary>
        /// Sets the Android back button handler for the current scene.
        /// </summary>
        public void Start()
        {
            // In slot selection, back returns to character creation. In SaveSlots, it uses GoBack.
            if (SceneManager.GetActiveScene().name == "SelectSaveSlot")
            {
                androidBackButtonCallback = GoToCharacter;
            }
            else
            {
                androidBackButtonCallback = GoBack;
            }
        }

        /// <summary>
        /// Button event for going one scene back from Save Slot.
        /// 
        /// If the current save slot is empty, go to Main Menu.
        /// Otherwise, go to the Game scene.
        /// </summary>
        public void GoBack()
        {
            // Returns to the game only from SaveSlots with a filled current slot. Every other case
            // leaves without loading a game.
            if (SceneManager.GetActiveScene().name == "SaveSlots" &&
                SaveFile.SaveExistsForSlot(App.Settings.SaveSlot))
            {
                base.GoToGame();
            }
            else if (SceneManager.GetActiveScene().name == "SelectSaveSlot")
            {
                GoToCharacter();
            }
            else
            {
                GoToMainMenu();
            }
        }

        /// <summary>
        /// Overrides base to make the game start over fresh after loading the 
        /// scene. 
        /// 
        /// If the game is referring to the Save Slots Selection scene, start
        /// a new game from the original intended character start point.
        /// </summary>
        public override void GoToGame()
        {
            // From slot selection, a new game is set up before the Game scene loads. From
            // SaveSlots, only the last game's audio resumes.
            if (SceneManager.GetActiveScene().name == "SelectSaveSlot")
            {
                // new game
                SetUpNewGame();
            }
            else
            {
                AudioManager.instance.PlayLastGameAudio();
            }

            base.GoToGame();
        }

        /// <summary>
        /// Order matters. NewCharacterDetails is copied into the save before Reset clears it, and
        /// ResetEpisode runs after the new episode location is set.
        /// </summary>
        private static void SetUpNewGame()
        {
            SaveFile.BaseURL = Episodes.GetBaseURLForEpisode(Utils.NewCharacterDetails.startingEpisode);
            SaveFile.Filename = Episodes.EpisodeInitializationFilename();
            // "0" starts the episode from the beginning of its initialization file.
            SaveFile.PositionInFile = "0";

            SaveFile.GenderPresentation = Utils.NewCharacterDetails.genderPresentation;
            SaveFile.PlayerName = Utils.NewCharacterDetails.name;
            SaveFile.Pronoun = Utils.NewCharacterDetails.pronoun;

            App.Settings.Language = Utils.NewCharacterDetails.language;

            Utils.NewCharacterDetails.Reset();
            SaveFile.ResetEpisode();
            App.ApplicationManager.SetNotFirstRun();
        }
    }
}

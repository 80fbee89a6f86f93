/*
 * Options scene. Back and the return action go to the Game scene when the current slot has a save,
 * and to the main menu otherwise. It also toggles mute and asks for confirmation before resetting
 * the current episode.
 */
using LongStory.App;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.UI.Dialogues;


namespace LongStory.Flow.Menus
{
    public class OptionsMenu : SceneBase
    {
        void Start()
        {
            androidBackButtonCallback = GoToGame;
        }

        public override void GoToGame()
        {
            if (SaveFile.SaveExistsForSlot(Settings.SaveSlot))
            {
                base.GoToGame();
            }
            else
            {
                GoToMainMenu();
            }
        }

        public override void GoToMainMenu()
        {
            base.GoToMainMenu();
        }

        public void ToggleMute()
        {
            Settings.Mute = !Settings.Mute;
        }

        /// <summary>
        /// With a save present, ResetEpisode runs only if the confirm button is chosen. With an
        /// empty slot only an alert is shown and nothing is reset.
        /// </summary>
        public void RaiseWarning()
        {
            if (SaveFile.SaveExistsForSlot(Settings.SaveSlot))
            {
                OptionBox.Show(Localizer.GetString("Are you sure you want\nto restart this episode?"),
                    ResetEpisode, null, "OK", "Cancel");
            }
            else
            {
                AlertBox.Show(Localizer.GetString("Current save slot is empty."),
                    null, Localizer.GetString("Cancel"));
            }
        }

        public void ResetEpisode()
        {
            SaveFile.ResetEpisode();
        }
    }
}

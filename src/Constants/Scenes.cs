/*
 * Eleven scene name strings, from Launch and MainMenu through Game and EndEpisode.
 */
namespace LongStory.Constants
{
    public class Scenes
	{
		public const string CHARACTER = "Character";
		public const string END_EPISODE = "EndEpisode";
		public const string EPISODES = "Episodes";
		public const string GALLERY = "Gallery";
		public const string GAME = "Game";
		public const string INTRO_DIALOGUE = "IntroDialogue";
		public const string LAUNCH = "Launch";
		public const string MAIN_MENU = "MainMenu";
		public const string OPTIONS = "Options";
		public const string SAVE_SLOTS = "SaveSlots";
		/// <summary>
		/// The value is "SelectSaveSlot", which differs from the constant's name.
		/// </summary>
		public const string SELECT_SLOT = "SelectSaveSlot";
	}
}

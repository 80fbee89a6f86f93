/*
 * Five category strings for dialogue: player choice, player text, other speaker, thought and
 * phone.
 */
namespace LongStory.Constants
{
    public class DialogueDisplayCategories
    {
		public const string PLAYER_CHOICE = "choice";
		public const string PLAYER_TEXT = "player";
		public const string OTHER_TEXT = "other";
		public const string THOUGHT = "thought";
		public const string PHONE = "phone";
    }
}

/*
 * String values for tag names such as "audio", "set", "ifblock" and "wait", plus a "|" segment
 * delimiter, a player-speaker key and two language codes.
 */
namespace LongStory.Constants
{
    public class InterpreterTags
    {
		public const string AUDIO = "audio";
		public const string BACKGROUND = "background";
		public const string BACKGROUND_CHARACTER = "bgcharacter";
		public const string CHARACTER = "character";
		public const string CLICK_TO_CONTINUE = "clickToContinue";
		public const string EMOJI = "emoji";
		/// <summary>
		/// The constant's name says episode while its value says chapter.
		/// </summary>
		public const string END_EPISODE = "endChapter";
		public const string IF = "ifblock";
		public const string MUSIC = "music";
		public const string NEXT = "next";
		public const string PHONE_MODE_END = "endphone";
		public const string PHONE_MODE_SHOW_IMAGE = "phoneimg";
		public const string PHONE_MODE_SHOW_STATUS = "phonestatus";
		public const string PHONE_MODE_START = "startphone";
		public const string SET = "set";
		public const string TEXT = "text";
		public const string THOUGHT = "thought";
		public const string USER_CHOICE = "userchoice";
		public const string WAIT = "wait";

        public const string DIALOGUE_SEGMENT_DELIMITER = "|";
		public const string PLAYER_SPEAKER = "playerName";
		/// <summary>
		/// Two-letter ISO 639-1 codes for English and Chinese.
		/// </summary>
		public const string ENGLISH = "en";
		public const string CHINESE = "zh";
    }
}

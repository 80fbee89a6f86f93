using System.Collections.Generic;
using System.Xml;
using LongStory.Utils;

namespace LongStory.Serialization {
	/// <summary>
	/// Encapsulates all of the state-specific information required to restore the game to a given point, either during gameplay
	/// or to resume a player at a checkpoint position in a given XML episode script.
	/// </summary>
	public class EpisodeSave {
		public const string EPISODE_TAG = "episode";
		private const string BASE_URL_TAG = "baseURL";
		private const string FILE_NAME_TAG = "filename";
		private const string FILE_POSITION_TAG = "positionInFile";
		private const string CURRENT_MUSIC_TAG = "currentMusic";
		private const string SPEAKER_NAME_TAG = "speaker";
		private const string SPEAKER_MOOD_TAG = "speakerMood";
		private const string SPEAKER_NICKNAME_TAG = "speakerNickname";
		private const string DISPLAY_MODE_TAG = "displayMode";
		private const string BACKGROUND_IMAGE_TAG = "background";
		private const string BACKGROUND_CHARACTERS_TAG = "backgroundCharacters";
		private const string PHONE_MESSAGES_TAG = "phoneMessages";
		/// <summary>
		/// Fields inside one chat are joined with "|,|" and chats with "|||"; chat text containing
		/// either sequence will split wrongly on load.
		/// </summary>
		private const string MESSAGE_INTERNAL_DELIMITER = "|,|";	//	don't want to make this a comma in case a chat has commas in it
		private const string MESSAGE_EXTERNAL_DELIMITER = @"|||";	//	triple pipe shouldn't occur in regular text
		
		public string baseURL;
		public string filename;
		public string positionInFile = "0";
		public string currentMusic = "none";
		public string speaker;
		public string speakerNickname;
		public string speakerMood;
		public string displayMode = "normal";
		public string background;
		public List<string> backgroundCharacters = new List<string>();
		public List<PhoneMessageSave> phoneMessages = new List<PhoneMessageSave>();

		/// <summary>
		/// Adds all serializable properties of this class to the XML document.
		/// </summary>
		/// <param name="in_document">The XML document to which property tags and values should be appended.</param>
		public void SaveToXML(XmlDocument in_document) {
			// The document must already have a root element, which this episode element is
			// appended under.
			XmlNode xmlEpisode = in_document.DocumentElement.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.EPISODE_TAG, string.Empty));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.BASE_URL_TAG, this.baseURL));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.FILE_NAME_TAG, this.filename));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.FILE_POSITION_TAG, this.positionInFile));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.CURRENT_MUSIC_TAG, this.currentMusic));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.SPEAKER_NAME_TAG, this.speaker));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.SPEAKER_MOOD_TAG, this.speakerMood));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.SPEAKER_NICKNAME_TAG, this.speakerNickname));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.DISPLAY_MODE_TAG, this.displayMode));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.BACKGROUND_IMAGE_TAG, this.background));
			xmlEpisode.AppendChild(XmlUtils.CreateNode(
				in_document, 
				EpisodeSave.BACKGROUND_CHARACTERS_TAG, 
				string.Join(",", this.backgroundCharacters.ToArray())
				));
			
			string messageString = string.Empty;
			foreach (PhoneMessageSave serializedMessage in this.phoneMessages) {
				// Each chat is written as contents, speaker and type in that order, which
				// ParsePhoneMessages reads back by position.
				messageString += serializedMessage.messageContents + MESSAGE_INTERNAL_DELIMITER + 
								 serializedMessage.speaker + MESSAGE_INTERNAL_DELIMITER + 
								 serializedMessage.messageType + MESSAGE_EXTERNAL_DELIMITER;
			}
			if (messageString.Length > 0) {
				// An empty list stays an empty string, which ParsePhoneMessages turns back into an
				// empty list.
				messageString = messageString.Substring(0, messageString.Length - MESSAGE_EXTERNAL_DELIMITER.Length);	//	drop the trailing delimiter
			}
			xmlEpisode.AppendChild(XmlUtils.CreateNode(in_document, EpisodeSave.PHONE_MESSAGES_TAG, messageString));
		}

		/// <summary>
		/// Initializes member data by parsing all expected properties from the passed-in XML node for the current EpisodeSave.
		/// Note: expects the property tags as serialized from <code>"SaveToXML()"</code>.
		/// </summary>
		/// <param name="in_node">XML node containing the structured episode save data as saved from <code>"SaveToXML()"</code> (probably read from a saves file).</param>
		public void LoadFromXML(XmlNode in_node) {
			this.baseURL = XmlUtils.GetStringValue(in_node, EpisodeSave.BASE_URL_TAG, false);
			this.filename = XmlUtils.GetStringValue(in_node, EpisodeSave.FILE_NAME_TAG, false);
			this.positionInFile = XmlUtils.GetStringValue(in_node, EpisodeSave.FILE_POSITION_TAG, false);
			this.currentMusic = XmlUtils.GetStringValue(in_node, EpisodeSave.CURRENT_MUSIC_TAG, false);
			this.speaker = XmlUtils.GetStringValue(in_node, EpisodeSave.SPEAKER_NAME_TAG, false);
			this.speakerMood = XmlUtils.GetStringValue(in_node, EpisodeSave.SPEAKER_MOOD_TAG, false);
			this.speakerNickname = XmlUtils.GetStringValue(in_node, EpisodeSave.SPEAKER_NICKNAME_TAG, false);
			this.displayMode = XmlUtils.GetStringValue(in_node, EpisodeSave.DISPLAY_MODE_TAG, false);
			
			// This debug setting overrides the saved position so the episode restarts from node
			// "0".
			if (Testing.DebugSettings.LoadStoryFileFromStartPosition) {
				this.positionInFile = "0";
			}

			//	optional tags
			this.background = XmlUtils.GetStringValue(in_node, EpisodeSave.BACKGROUND_IMAGE_TAG, false);
			// Uses the same comma delimiter that SaveToXML joins with.
			this.backgroundCharacters = XmlUtils.GetMultipleStringValues(in_node, EpisodeSave.BACKGROUND_CHARACTERS_TAG, ",");
			this.phoneMessages = ParsePhoneMessages(XmlUtils.GetStringValue(in_node, EpisodeSave.PHONE_MESSAGES_TAG, false));
		}

		/// <summary>
		/// Parses a string-serialized list of phone messages (as loaded from XML) into a native object.
		/// </summary>
		/// <param name="in_serializedMessages">String-serialized list of phone messages.</param>
		/// Example string from XML: Hey! What's up?|,|Tyler|,|1|||Hi|,|Livy|,|1
		/// <returns>A list of PhoneMessages parsed using the provided string.</returns>
		private static List<PhoneMessageSave> ParsePhoneMessages(string in_serializedMessages) {
			List<PhoneMessageSave> retVal = new List<PhoneMessageSave>();	//	to be returned
			
			if (string.IsNullOrEmpty(in_serializedMessages)) {
				return retVal;
			}

			// Split keeps empty entries, so every segment must hold all three fields; a segment
			// with fewer than three fields throws IndexOutOfRangeException.
			string[] components = in_serializedMessages.Split(new[] { MESSAGE_EXTERNAL_DELIMITER }, System.StringSplitOptions.None);
			foreach (string messageComponents in components) {
				string[] messageMembers = messageComponents.Split(new[] { MESSAGE_INTERNAL_DELIMITER }, System.StringSplitOptions.None);
				PhoneMessageSave phoneMessage = new PhoneMessageSave {
					messageContents = messageMembers[0],
					speaker = messageMembers[1],
					messageType = messageMembers[2]
				};
				retVal.Add(phoneMessage);
			}

			return retVal;
		}
	}
}

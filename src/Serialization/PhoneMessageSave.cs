namespace LongStory.Serialization {
	/// <summary>
	/// Encapsulates data regarding a phone chat to be saved to an XML file.
	/// </summary>
	public class PhoneMessageSave {
		/// <summary>
		/// Must not contain "|,|" or "|||", which the save format uses as delimiters.
		/// </summary>
		public string messageContents;
		public string speaker;
		public string messageType;
	}
}

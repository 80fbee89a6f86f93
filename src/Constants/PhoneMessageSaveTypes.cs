/*
 * Two save kinds for phone messages: text and photo.
 */
namespace LongStory.Constants
{
    public class PhoneMessageSaveTypes
    {
		public const string TEXT = "text";
		public const string PHOTO = "photo";
    }
}

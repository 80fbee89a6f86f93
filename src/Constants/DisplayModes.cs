/*
 * Two display mode strings; GameMenu compares SaveFile.DisplayMode with PHONE.
 */
namespace LongStory.Constants
{
    public class DisplayModes
    {
		public const string NORMAL = "normal";
		public const string PHONE = "phone";
    }
}

/*
 * Plain holder for the save-slot preview fields that PreviewFromFile fills.
 */
namespace LongStory.Serialization
{
    public class SaveMetadata
    {
        public string playerName;
        public string episode;
        public string dating;
        public string timestamp;
    }
}

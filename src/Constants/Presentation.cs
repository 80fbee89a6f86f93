/*
 * Femme and masc values, plus the older "female" and "male" spellings.
 */
namespace LongStory.Constants
{
    public class Presentation
    {
		public const string FEMME = "femme";
		public const string LEGACY_FEMME = "female";
		public const string MASC = "masc";
		public const string LEGACY_MASC = "male";
    }
}

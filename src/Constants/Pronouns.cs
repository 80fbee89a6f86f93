/*
 * One string key for each of three pronoun sets.
 */
namespace LongStory.Constants
{
    public class Pronouns
    {
		public const string HE = "heHimHis";
		public const string SHE = "sheHerHers";
		public const string THEY = "theyThemTheirs";
    }
}

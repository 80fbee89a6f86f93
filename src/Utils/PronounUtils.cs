/*
 * Turns a stored pronoun set id into the matching English pronoun, then looks that word up through
 * Localizer, so the returned text is the translated form. Each of the four methods covers one
 * grammatical slot: object, standalone possessive, possessive before a noun, or subject. A flag
 * asks for a capital first letter. SharedUI.ReplaceTags calls them for its pronoun tags.
 */
using LongStory.Localization;

namespace LongStory.Utils
{
    using UnityEngine;

    /// <summary>
    /// Derives from MonoBehaviour but has only static methods, so no instance is needed to call
    /// them.
    /// </summary>
    public class PronounUtils : MonoBehaviour
    {
        public static string ReplaceHerHimThem (string in_gender, bool in_capitalize)
        {
            string newString = in_gender;
            // Ids other than the three listed fall through unchanged, so the id itself becomes the
            // lookup key. Example: ("sheHerHers", true) gives "Her", which is then passed to
            // Localizer.GetString.
            switch (in_gender)
            {
                case "heHimHis":
                    newString = (in_capitalize ? "Him" : "him");
                    break;
                case "sheHerHers":
                    newString = (in_capitalize ? "Her" : "her");
                    break;
                case "theyThemTheirs":
                    newString = (in_capitalize ? "Them" : "them");
                    break;
                default:
                    break;
            }
            
            return Localizer.GetString(newString);
        }

        public static string ReplaceHersHisTheirs(string in_gender, bool in_capitalize)
        {
            string newString = in_gender;
            // This is the standalone possessive, so "sheHerHers" maps to "hers" here, unlike the
            // "her" that ReplaceSingularTheir returns.
            switch (in_gender)
            {
                case "heHimHis":
                    newString = (in_capitalize ? "His" : "his");
                    break;
                case "sheHerHers":
                    newString = (in_capitalize ? "Hers" : "hers");
                    break;
                case "theyThemTheirs":
                    newString = (in_capitalize ? "Theirs" : "theirs");
                    break;
                default:
                    break;
            }
            
            return Localizer.GetString(newString);
        }

        /// <summary>
        /// The possessive used before a noun: "his", "her", "their".
        /// </summary>
        public static string ReplaceSingularTheir(string in_gender, bool in_capitalize)
        {
            string newString = in_gender;
            switch (in_gender)
            {
                case "heHimHis":
                    newString = (in_capitalize ? "His" : "his");
                    break;
                case "sheHerHers":
                    newString = (in_capitalize ? "Her" : "her");
                    break;
                case "theyThemTheirs":
                    newString = (in_capitalize ? "Their" : "their");
                    break;
                default:
                    break;
            }

            return Localizer.GetString(newString);
        }

        /// <summary>
        /// Subject form, with the same fallthrough for unknown ids as the other methods.
        /// </summary>
        public static string ReplaceSheHeThey(string in_gender, bool in_capitalize)
        {
            string newString = in_gender;
            switch (in_gender)
            {
                case "heHimHis":
                    newString = (in_capitalize ? "He" : "he");
                    break;
                case "sheHerHers":
                    newString = (in_capitalize ? "She" : "she");
                    break;
                case "theyThemTheirs":
                    newString = (in_capitalize ? "They" : "they");
                    break;
                default:
                    break;
            }

            return Localizer.GetString(newString);
        }
    }
}

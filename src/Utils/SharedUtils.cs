/*
 * Helpers for strings and colours. Capitalizing, removing substrings and stripping whitespace each
 * build a new string, and the colour helpers only replace alpha.
 */
using System.Text;
using UnityEngine;

namespace LongStory.Utils
{
    /// <summary>
    /// String and colour helpers shared by the UI and the localizer.
    /// </summary>
    public static class SharedUtils
    {
        /// <summary>
        /// The first letter of each word upper case, e.g. "alex kim" becomes "Alex Kim".
        /// </summary>
        public static string CapitalizeName(string in_name)
        {
            if (string.IsNullOrEmpty(in_name))
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder(in_name);
            for (int i = 0; i < result.Length; i++)
            {
                // Only a space starts a word, and other letters keep their case: "anne-marie
                // mcDONALD" gives "Anne-marie McDONALD".
                if (i == 0 || result[i - 1] == ' ')
                {
                    result[i] = char.ToUpper(result[i]);
                }
            }
            return result.ToString();
        }

        public static Color MakeOpaque(Color in_color)
        {
            return new Color(in_color.r, in_color.g, in_color.b, 1f);
        }

        public static Color MakeTransparent(Color in_color)
        {
            return new Color(in_color.r, in_color.g, in_color.b, 0f);
        }

        public static string Remove(string in_text, string in_piece)
        {
            return in_text.Replace(in_piece, string.Empty);
        }

        public static string Remove(string in_text, string[] in_pieces)
        {
            // Pieces are removed in array order on the running result, so Remove("abc", ["b",
            // "ac"]) gives "ac" and then "".
            foreach (string piece in in_pieces)
            {
                in_text = Remove(in_text, piece);
            }
            return in_text;
        }

        public static string RemoveAllWhitespace(string in_text)
        {
            // Capacity is the input length because output is never longer. IsWhiteSpace also drops
            // tabs and newlines.
            StringBuilder result = new StringBuilder(in_text.Length);
            foreach (char c in in_text)
            {
                if (!char.IsWhiteSpace(c))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}

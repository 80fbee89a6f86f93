/*
 * Episode configuration asset plus static helpers that read the instance held by
 * ApplicationManager. The helpers convert between episode numbers and "episode"+number names. They
 * also build keys for completion, preview, title-card and store lookups, and fall back to defaults
 * when an entry is missing. Prices in episodePrices can be replaced at runtime, but only for
 * episodes already listed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;

using LongStory.App;
using LongStory.Dictionaries;
using LongStory.Localization;
using LongStory.Utils;

namespace LongStory.Configuration
{
    [CreateAssetMenu(fileName = "Episodes", menuName = "Northwind VN Configuration/Episodes")]
    public class Episodes : ScriptableObject
    {
        #region Const Strings
        const string COMPLETED_PREFIX = "completedEpisode";
        const string EPISODE_PREFIX = "episode";
        #endregion

        [Tooltip("Default episode.")]
        public int                  defaultEpisode;

        [Tooltip("The first episode.")]
        public int                  firstEpisodeNumber;

        [Tooltip("The last episode.")]
        public int                  lastEpisodeNumber;

        [FormerlySerializedAs("specialEpisode")]
        [Tooltip("This episode can be played out-of-order.")]
        public int                  specialEpisodeNumber;

        [Tooltip("This episode can be purchased at a discount.")]
        public int                  discountEpisodeNumber;

        [Tooltip("These episodes are available free of charge.")]
        public List<int>            freeEpisodes;
        
        [Tooltip("Episodes cost estimates (true cost is set by platform store).")]
        public IntStringDictionary  episodePrices;
        
        [Tooltip("Preview images for each episode.")]
        public IntStringDictionary  episodePreviewTexture;

        [Tooltip("Preview text for each episode.")]
        public IntStringDictionary  episodePreviews;

        [Tooltip("Name of the first file to load in each episode.")]
        public string               firstEpisodeFilename;



        /// <summary>
        /// Finds "episode" anywhere in the lowercased name and parses what remains once it is
        /// removed; int.Parse throws if that remainder is not a plain integer. Example: "Episode3"
        /// becomes "episode3", then "3", giving 3. A name without the prefix, including null, gives
        /// defaultEpisode.
        /// </summary>
        public static int           GetNumberForEpisode(string in_episodeName)
        {
            in_episodeName = string.IsNullOrEmpty(in_episodeName)
                ? string.Empty
                : in_episodeName.ToLower();

            int defaultEpisode = ApplicationManager.instance.episodes.defaultEpisode;
            int result = defaultEpisode;
            
            int index = in_episodeName.IndexOf(EPISODE_PREFIX, System.StringComparison.InvariantCulture);
            if (index >= 0)
            {
                result = int.Parse(in_episodeName.Remove(index, EPISODE_PREFIX.Length));
            }
            return result;
        }

        public static string        GetBaseURLForEpisode(int in_episodeNumber)
        {
            return EPISODE_PREFIX + in_episodeNumber;
        }

        /// <summary>
        /// Example: 4 gives "completedEpisode4".
        /// </summary>
        public static string        GetKeyForCompleteEpisode(int in_selectedEpisode)
        {
            return COMPLETED_PREFIX + in_selectedEpisode;
        }

        /// <summary>
        /// Assumes the prefix sits at the start and skips its seven characters; a string shorter
        /// than that makes Substring throw. Example: "episode12" gives 12. If parsing fails, a
        /// fatal error is shown and 0 is returned, since TryParse leaves result at 0.
        /// </summary>
        public static int           GetEpisodeNumberFromBaseURL(string in_baseURL)
        {
            int result;

            if (string.IsNullOrEmpty(in_baseURL))
            {
                result = ApplicationManager.instance.episodes.defaultEpisode;
            }
            else
            {
                in_baseURL = in_baseURL.ToLower();
                string parsedNumber = in_baseURL.Substring(EPISODE_PREFIX.Length);

                if(int.TryParse(parsedNumber, out result) == false)
                {
                    SharedUI.DisplayFatalError("Could not extract number from episode " + in_baseURL);
                }
            }

            return result;
        }

        public static string        EpisodeInitializationFilename()
        {
            return ApplicationManager.instance.episodes.firstEpisodeFilename;
        }

        /// <summary>
        /// Unlisted episodes fall back to the base name, for example "episode5".
        /// </summary>
        public static string        GetPreviewStringForEpisode(int in_episodeNumber)
        {
            string preview = ApplicationManager.instance.episodes.episodePreviews.ContainsKey(in_episodeNumber)
			    ? ApplicationManager.instance.episodes.episodePreviews[in_episodeNumber]
			    : EPISODE_PREFIX + in_episodeNumber;
            return preview;
        }

        public static string        GetPreviewTextureNameForEpisodeNumber(int in_episodeNumber)
        {
            if(ApplicationManager.instance.episodes.episodePreviewTexture.ContainsKey(in_episodeNumber))
            {
                return ApplicationManager.instance.episodes.episodePreviewTexture[in_episodeNumber];
            }

            // When no texture is listed, this logs an error and returns an empty name instead of
            // throwing.
            Debug.LogError("Episode texture not supported for " + in_episodeNumber);
            return string.Empty;
        }

        public static string        GetPriceForEpisode(int in_episodeNumber)
        {
            // Unlisted episodes report "$0.00".
            return ApplicationManager.instance.episodes.episodePrices.ContainsKey(in_episodeNumber)
                ? ApplicationManager.instance.episodes.episodePrices[in_episodeNumber]
                : "$0.00";
        }

        public static void          UpdatePriceForEpisode(int in_episodeNumber, string in_newPrice)
        {
            // Unlisted numbers are ignored, so this can update a price but never add one.
            if(ApplicationManager.instance.episodes.episodePrices.ContainsKey(in_episodeNumber))
            {
                ApplicationManager.instance.episodes.episodePrices[in_episodeNumber] = in_newPrice;
            }
        }

        /// <summary>
        /// Uses the localized resource name when there is one, else the default path; either way
        /// the number is appended, for example "interface/title_card2".
        /// </summary>
        public static string        GetTitleCardTextureNameForEpisodeNumber(int in_episodeNumber)
        {
            string resourceName = Localizer.GetResourceName("interface/title_card");
            if (string.IsNullOrEmpty(resourceName))
            {
                resourceName = "interface/title_card";
            }
            return resourceName + in_episodeNumber;
        }

        /// <summary>
        /// Only episode 2 has a discounted item; the discount flag is ignored for every other
        /// number. Numbers outside 2 to 8 give an empty string.
        /// </summary>
        public static string        GetPurchasableItemForEpisode(int in_episodeNumber, bool in_discount = false)
        {
            switch (in_episodeNumber)
            {
                case 2: return in_discount ? "chapterTwoDiscountedUnlocked" : "chapterTwoUnlocked";
                case 3: return "chapterThreeUnlocked";
                case 4: return "chapterFourUnlocked";
                case 5: return "chapterFiveUnlocked";
                case 6: return "chapterSixUnlocked";
                case 7: return "chapterSevenUnlocked";
                case 8: return "bonusChapter1Unlocked";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns true for every episode number; the argument is not read.
        /// </summary>
        public static bool          IsEpisodeAlwaysAvailable(int in_selectedEpisode)
        {
            return true;
        }

        /// <summary>
        /// Linear scan of freeEpisodes; duplicate entries make no difference to the result.
        /// </summary>
        public static bool          IsEpisodeFree(int in_selectedEpisode)
        {
            bool result = false;
            List<int> freeEpisodes = ApplicationManager.instance.episodes.freeEpisodes;

            foreach (int episode in freeEpisodes)
            {
                if (in_selectedEpisode == episode)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}

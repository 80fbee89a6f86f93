/*
 * Reports whether episodes are unlocked and writes purchase results into the Settings unlock
 * flags. AreAllEpisodesUnlocked walks the configured episode range through
 * IsEpisodeUnlockedByNumber. SetUnlockStatusForEpisode turns a purchase identifier into the
 * matching flag.
 */
using UnityEngine;
using System.Collections.Generic;
using LongStory.App;
using LongStory.Constants;
using LongStory.Serialization;
using LongStory.UI;
using UnityEngine.Purchasing;

namespace LongStory.Utils
{
    public class IAPUtils
    {
        static private Dictionary<string, int> renaissanceChapNowToEpisodeMapping;

        public static bool IsEpisodeUnlockedByNumber(int in_episodeNumber)
        {
            return true;
        }

        /// <summary>
        /// This will tell you if all episodes are unlocked
        /// </summary>
        public static bool AreAllEpisodesUnlocked()
        {
            bool returnValue = true;
            // Each episode is checked in the loop's iterator step and ANDed into the result, and
            // the condition stops at the first locked one. Example: first 1, last 3, episode 2
            // locked: episode 1 is checked, then episode 2 sets false, and the loop ends without
            // checking 3. If first is above last, the method returns true.
            for ( int i = ApplicationManager.instance.episodes.firstEpisodeNumber; returnValue && i <= ApplicationManager.instance.episodes.lastEpisodeNumber; returnValue &= IsEpisodeUnlockedByNumber(i), i++ )
            {}

            return returnValue;
        }

        public static void SetUnlockStatusForEpisode(string in_purchaseableItem, bool in_value)
        {
            // Purchase identifiers map onto Settings flags. Both chapterTwo identifiers set the
            // same flag, and any identifier not listed is ignored without error.
            switch (in_purchaseableItem)
            {
                case "bundleUnlocked":
                    Settings.BundleUnlocked = in_value;
                    break;
                case "bonusChapter1Unlocked":
                    Settings.BonusEpisode1Unlocked = in_value;
                    break;
                case "chapterTwoUnlocked":
                case "chapterTwoDiscountedUnlocked":
                    Settings.EpisodeTwoUnlocked = in_value;
                    break;
                case "chapterThreeUnlocked":
                    Settings.EpisodeThreeUnlocked = in_value;
                    break;
                case "chapterFourUnlocked":
                    Settings.EpisodeFourUnlocked = in_value;
                    break;
                case "chapterFiveUnlocked":
                    Settings.EpisodeFiveUnlocked = in_value;
                    break;
                case "chapterSixUnlocked":
                    Settings.EpisodeSixUnlocked = in_value;
                    break;
                case "chapterSevenUnlocked":
                    Settings.EpisodeSevenUnlocked = in_value;
                    break;
            }
        }
    }
}

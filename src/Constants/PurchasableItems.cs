/*
 * Unlock keys for each paid episode, the bonus chapter and the bundle.
 */
namespace LongStory.Constants
{
    public class PurchasableItems
    {
		public const string EPISODE2 = "chapterTwoUnlocked";
		/// <summary>
		/// This value equals IAPForIos.episode2DiscountedUnlock; the other entries differ from both
		/// store id lists.
		/// </summary>
		public const string EPISODE2_DISCOUNT = "chapterTwoDiscountedUnlocked";
		public const string EPISODE3 = "chapterThreeUnlocked";
		public const string EPISODE4 = "chapterFourUnlocked";
		public const string EPISODE5 = "chapterFiveUnlocked";
		public const string EPISODE6 = "chapterSixUnlocked";
		public const string EPISODE7 = "chapterSevenUnlocked";
		/// <summary>
		/// No store id constant pairs with this key.
		/// </summary>
		public const string EPISODE_SPECIAL1 = "bonusChapter1Unlocked";
		public const string BUNDLE = "bundleUnlocked";

    }
}

namespace LongStory.Constants
{
    // There are specific naming conventions for products on the Google app
    // store; ensure that the IAPForGooglePlay string values are equal to
    // those product ids.
    public class IAPForGooglePlay
    {
		/// <summary>
		/// Google Play product ids; each must match the store listing exactly or the purchase will
		/// not resolve.
		/// </summary>
		public const string episode2Unlock = "chapter_2_unlock";
		public const string episode2DiscountedUnlock = "chapter_2_discounted_unlock";
		public const string episode3Unlock = "chapter_3_unlock";
		public const string episode4Unlock = "chapter_4_unlock";
		public const string episode5Unlock = "chapter_5_unlock";
		public const string episode6Unlock = "chapter_6_unlock";
		public const string episode7Unlock = "chapter_7_unlock";
		public const string bundleUnlock = "bundle_unlock";
    }
}

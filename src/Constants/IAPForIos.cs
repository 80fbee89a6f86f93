namespace LongStory.Constants
{
    // There are specific naming conventions for products on the iOS app
    // store; ensure that the IAPForIos string values are equal to
    // those product ids.
    public class IAPForIos
    {
		/// <summary>
		/// App Store product ids; these differ in form from the Google ids, so keep each platform's
		/// list in step with its own store.
		/// </summary>
		public const string episode2Unlock = "chapter2Unlock";
		public const string episode2DiscountedUnlock = "chapterTwoDiscountedUnlocked";
		public const string episode3Unlock = "chapter3Unlock";
		public const string episode4Unlock = "chapter4Unlock";
		public const string episode5Unlock = "chapter5Unlock";
		public const string episode6Unlock = "chapter6Unlock";
		public const string episode7Unlock = "chapter7Unlock";
		public const string bundleUnlock = "bundleUnlock";
    }
}

/*
 * Shared purchase flow for menus that sell episodes. Subclasses fill in the selected episode, its
 * purchase item and the discount flag. BuyEpisode, BuyBundle and the discount path then confirm
 * with a dialog and hand a product ID to IAPManager. Results come back through the abstract
 * callbacks, and UpdateBundleAvailability hides the bundle button when the store lists the bundle
 * as unavailable or every episode is already unlocked.
 */
using LongStory.App;
using LongStory.Ads;
using LongStory.Configuration;
using LongStory.IAP;
using LongStory.UI.Dialogues;
using LongStory.Utils;

using DeadMosquito.AndroidGoodies;
using UnityEngine;

namespace LongStory.Flow.Menus
{
    public abstract class PurchaseMenu : SceneBase
    {
        [Header("Purchase Menu References")]
        [Tooltip("Button for purchasing all the episodes together.")]
        public GameObject buyBundleButton;

        /// <summary>
        /// Set by subclasses and passed unchanged to IAPManager.Buy, so it must be a product ID
        /// that IAPManager registered.
        /// </summary>
        protected string purchaseItemForSelectedEpisode;
        protected bool discountAvailable;
        protected int selectedNextEpisode;

        void Start()
        {
            buyBundleButton.SetActive(true);
        }

        public void BuyEpisode()
        {
            if (!IAPManager.instance.Enabled)
            {
                AlertBox.Show("In-App Purchasing is not available at this time.", null, "OK");
                return;
            }

            // The discounted path runs only when the flag is set and the selected episode is the
            // configured discount episode. For example, with discount episode 2 and selected
            // episode 3 the normal confirmation is shown.
            if (discountAvailable && selectedNextEpisode == ApplicationManager.instance.episodes.discountEpisodeNumber)
            {
                BuyEpisodeWithDiscount();
            }
            else
            {
                OptionBox.Show("Purchase Longtory\nEpisode " + selectedNextEpisode + "?", BuyEpisodeRoutine, null, "OK", "Cancel");
            }
        }

        private void BuyEpisodeRoutine()
        {
            // IAPManager keeps OnBuyComplete and calls it on success or failure. When IAPManager
            // refuses the request because it is disabled or mid-transaction, the callback never
            // runs.
            IAPManager.instance.Buy(purchaseItemForSelectedEpisode, OnBuyComplete);
        }

        public void BuyEpisodeWithDiscount()
        {
            OptionBox.Show("<b>S A V E  50 %</b>\nPurchase LongStory\nEpisode " + ApplicationManager.instance.episodes.discountEpisodeNumber + "? ",
                BuyEpisodeWithDiscountRoutine, null, "OK", "Cancel");
        }

        private void BuyEpisodeWithDiscountRoutine()
        {
            string PurchaseID = Episodes.GetPurchasableItemForEpisode(ApplicationManager.instance.episodes.discountEpisodeNumber, true);

            IAPManager.instance.Buy(PurchaseID, OnBuyComplete);
            // Cleared as soon as the purchase starts, not when it completes, so a failed or
            // cancelled discount purchase is not offered again by this menu.
            discountAvailable = false;
        }

        public void BuyBundle()
        {
            OptionBox.Show("<b>S A V E !</b>\nPurchase LongStory\nAll Episode Bundle ?", BuyBundleRoutine, null, "OK", "Cancel");
        }

        private void BuyBundleRoutine()
        {
            // Must match the bundle product ID registered in IAPManager and checked in
            // UpdateBundleAvailability.
            IAPManager.instance.Buy("bundleUnlocked", OnBuyBundleComplete);
        }

        public void WatchAdvertisement()
        {
            AdManager.instance.ShowAd();
        }

        public abstract void BuyDiscountedEpisodeAfterCompletedAd();
        public abstract void OnBuyComplete();
        public abstract void OnBuyBundleComplete();

        /// <summary>
        /// Shows the Bundle Sale button unless the bundle is unavailable or all episodes are unlocked.
        /// Also returns true if bundle can be purchased.
        /// </summary>
        protected bool UpdateBundleAvailability()
        {
            // The button is hidden if the store marked the bundle unavailable or if no episode is
            // left to unlock.
            bool bundlePurchasable = !(IAPManager.instance.unavailableItems.Contains("bundleUnlocked") ||
                                IAPUtils.AreAllEpisodesUnlocked());
            buyBundleButton.SetActive(bundlePurchasable);
            return bundlePurchasable;
        }
    }
}

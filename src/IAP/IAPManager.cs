/*
 * Singleton wrapper around Unity IAP. Start registers the non-consumable products with
 * store-specific IDs and begins initialization. OnInitialized stores the controller, records
 * prices per episode and marks items the store cannot sell. Buy, restore and price lookup go
 * through private Platform methods that check Enabled and TransactionLocked. The lock is set when
 * a store operation starts and released in ProcessPurchase, OnPurchaseFailed or the restore
 * callback. A purchase or restore reaching ProcessPurchase marks the product unlocked through
 * IAPUtils and then calls the handler kept from the last store Buy.
 */
using LongStory.UI.Dialogues;
using LongStory.Utils;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace LongStory.IAP
{
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set by the first instance to wake; later instances remove their own component.
        /// </summary>
        public static IAPManager instance;
        /// <summary>
        /// Product IDs the store reported as disabled or without metadata. UpdatePrices fills it
        /// and purchase menus read it to hide items. Entries are only ever added.
        /// </summary>
        public List<string> unavailableItems = new List<string>();

        private IStoreController _controller;
        private IExtensionProvider _extensions;
        private ConfigurationBuilder _builder;

        /// <summary>
        /// Handler from the most recent store purchase. It is not cleared after it runs, so a later
        /// ProcessPurchase, such as one from a restore, calls it again.
        /// </summary>
        private System.Action _purchaseCompleteCallback;

        /// <summary>
        /// True while a store operation is outstanding, and Buy and restore refuse to start while
        /// it is set. Start sets it, and only OnInitialized releases it at startup.
        /// </summary>
        public bool TransactionLocked { get; private set; }

        /// <summary>
        /// Becomes true only when OnInitialized runs. PlatformBuy checks this before the lock.
        /// </summary>
        public bool Enabled { get; private set; }

        #region Unity Systems

        void Awake()
        {
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // Destroys only this component and leaves its GameObject in place.
                Destroy(this);
            }
        }

        public void ReloadItems()
        {
            PlatformReloadItems();
        }

        public void Buy(string in_purchasable, System.Action in_onCompleteHandler)
        {
            PlatformBuy(in_purchasable, in_onCompleteHandler);
        }

        public void RestorePurchases(System.Action in_onRestoreCallBack)
        {
            PlatformRestorePurchases(in_onRestoreCallBack);
        }

        public string GetPriceForPurchaseItem(string in_purchaseableItem)
        {
            string localizedPriceString = string.Empty;
            // Stays empty if no product has that ID.
            PlatformGetPriceForPurchaseItem(in_purchaseableItem, ref localizedPriceString);
            return localizedPriceString;
        }

        /// <summary>
        /// Triggers the initial In-App purchase initialization sequence.
        /// </summary>
        void Start()
        {
            Debug.Log("<color=green>[IAPManager] Initializing IAP manager</color>");

            _builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // The first argument is the generic product ID used for purchase, unlock status and
            // price lookup. The other two are the App Store and Google Play IDs.
            AddPurchasableItemToBuilder("chapterTwoUnlocked", "chapter2Unlock", "chapter_2_unlock");
            AddPurchasableItemToBuilder("chapterThreeUnlocked", "chapter3Unlock", "chapter_3_unlock");
            AddPurchasableItemToBuilder("chapterFourUnlocked", "chapter4Unlock", "chapter_4_unlock");
            AddPurchasableItemToBuilder("chapterFiveUnlocked", "chapter5Unlock", "chapter_5_unlock");
            AddPurchasableItemToBuilder("chapterSixUnlocked", "chapter6Unlock", "chapter_6_unlock");
            AddPurchasableItemToBuilder("chapterSevenUnlocked", "chapter7Unlock", "chapter_7_unlock");
            AddPurchasableItemToBuilder("chapterTwoDiscountedUnlocked", "chapterTwoDiscountedUnlocked", "chapter_2_discounted_unlock");
            AddPurchasableItemToBuilder("bundleUnlocked", "bundleUnlock", "bundle_unlock");

            // If initialization fails, the lock is never released and Enabled stays false.
            TransactionLocked = true;
            UnityPurchasing.Initialize(this, _builder);
        }

        #endregion
        #region Interface Implementations

        /// <summary>
        /// Initializes the IAP sequence.
        /// </summary>
        public void OnInitialized(IStoreController in_controller, IExtensionProvider in_extensions)
        {
            Debug.Log("<color=green>[IAPManager] Init complete</color>");
            TransactionLocked = false;

            _controller = in_controller;
            _extensions = in_extensions;

            // Prices are recorded before Enabled is set, so any code that sees Enabled also sees
            // the store prices.
            UpdatePrices();
            Enabled = true;
        }

        public void OnInitializeFailed(InitializationFailureReason in_error)
        {
            Debug.LogError("IAP INIT FAILED: " + in_error);
        }

        /// <summary>
        /// Handles all incoming purchases from the platform, as well as restores.
        /// 
        /// Every product is recorded in the system as unlocked.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs in_eventArgs)
        {
            TransactionLocked = false;

            if (in_eventArgs.purchasedProduct.definition == null)
            {
                Debug.Log("in_eventArgs.purchasedProduct.definition is null");
            }
            else
            {
                // The generic product ID is used to mark the matching episode unlocked.
                IAPUtils.SetUnlockStatusForEpisode(in_eventArgs.purchasedProduct.definition.id, true);
            }

            if (_purchaseCompleteCallback != null)
            {
                _purchaseCompleteCallback();
            }

            // Complete tells Unity IAP that the product has been handled, so it does not deliver
            // it again.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Informs the user that the purchase failed and forwards the reason.
        /// Resets the busy flag.
        /// </summary>
        public void OnPurchaseFailed(Product in_product, PurchaseFailureReason in_failure)
        {
            AlertBox.Show("Unable to complete purchase.\n" + in_failure, null, "OK");
            TransactionLocked = false;
            _purchaseCompleteCallback();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Updates prices of each purchase item (by episode).
        /// Also fills the unavailableItems list.
        /// </summary>
        private void UpdatePrices()
        {
            // Runs after initialization and again as the success callback of
            // FetchAdditionalProducts.
            foreach (Product purchasable in _controller.products.all)
            {
                // The price is stored against the episode number read from the title, whether or
                // not the product is enabled.
                int episodeNumber = EpisodeNumberFromLocalizedTitle(purchasable);
                Configuration.Episodes.UpdatePriceForEpisode(episodeNumber, purchasable.metadata.localizedPriceString);

                if (purchasable.metadata != null && purchasable.definition.enabled)
                {
                    Debug.Log("Item ID: " + purchasable.definition.id +
                        " Price: " + purchasable.metadata.localizedPriceString +
                        " Title: " + purchasable.metadata.localizedTitle +
                        " Available for purchase: " + purchasable.availableToPurchase);
                }
                else
                {
                    Debug.Log("IAP Unavailable: " + purchasable.definition.id);
                    unavailableItems.Add(purchasable.definition.id);
                }
            }
        }

        /// <summary>
        /// Gets the last character from the localized title, which corresponds
        /// to the episode number.
        /// 
        /// Example: {"Longtory Episode 7"} becomes 7.
        /// </summary>
        private static int EpisodeNumberFromLocalizedTitle(Product in_product)
        {
            int episodeNumberChar = in_product.metadata.localizedTitle[in_product.metadata.localizedTitle.Length - 1];
            // Subtracting '0' turns a digit character into its value: '7' (55) minus '0' (48)
            // gives 7. Only the last character is read, so a title ending in 12 gives 2.
            int episodeNumber = episodeNumberChar - '0';
            return episodeNumber;
        }

        /// <summary>
        /// Adds a purchase to the IAPManager ConfigurationBuilder.
        /// </summary>
        private void AddPurchasableItemToBuilder(string in_itemID, string in_iosItemID, string in_androidItemID)
        {
            // Pairs each store's own ID with that store's name; the rest of the code uses only the
            // generic ID.
            IDs purchaseList = new IDs()
            {
                {in_iosItemID, AppleAppStore.Name},
                {in_androidItemID, GooglePlay.Name}
            };
            // NonConsumable products stay owned once bought and can be restored.
            _builder.AddProduct(in_itemID, ProductType.NonConsumable, purchaseList);
        }

        /// <summary>
        /// Refreshes the available purchases from the platform.
        /// </summary>
        private void PlatformReloadItems()
        {
            Debug.Log("Refreshing items");
            // This set lists the episode products by generic ID; the bundle product is not in it.
            HashSet<ProductDefinition> purchaseable = new HashSet<ProductDefinition>()
            {
                new ProductDefinition("chapterTwoUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterThreeUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterFourUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterFiveUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterSixUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterSevenUnlocked", ProductType.NonConsumable),
                new ProductDefinition("chapterTwoDiscountedUnlocked", ProductType.NonConsumable)
            };
            // On success the store calls UpdatePrices again, which can append the same IDs to
            // unavailableItems a second time.
            _controller.FetchAdditionalProducts(purchaseable, UpdatePrices, OnInitializeFailed);
        }

        private void PlatformBuy(string in_purchasable, System.Action in_onCompleteHandler)
        {
            if (!Enabled)
            {
                SharedUI.DisplayError("In-App-Purchases system could not initialize.");
                return;
            }

            if (TransactionLocked)
            {
                Debug.Log("<color=red>[IAPManager] Locked due to transaction</color>");
                AlertBox.Show("Please wait until the current transaction completes.", null, "OK");
                return;
            }

            // This ID is unlocked locally without the store; the handler runs at once and no lock
            // is taken.
            if (in_purchasable == "bonusChapter1Unlocked")
            {
                IAPUtils.SetUnlockStatusForEpisode(in_purchasable, true);
                in_onCompleteHandler();
            }
            else
            {
                // The lock and the handler are set before InitiatePurchase, so the store's answer
                // in ProcessPurchase or OnPurchaseFailed finds them.
                TransactionLocked = true;
                _purchaseCompleteCallback = in_onCompleteHandler;
                _controller.InitiatePurchase(in_purchasable);
            }
        }

        private void PlatformRestorePurchases(System.Action in_onRestoreCallBack)
        {
            if (TransactionLocked)
            {
                AlertBox.Show("Please wait until the current transaction completes.", null, "OK");
                return;
            }

            TransactionLocked = true;
            Debug.Log("Triggering restore purchases.");
            // Uses the Apple extension. The bool reports whether the restore request succeeded,
            // while restored products arrive through ProcessPurchase.
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions((in_result) =>
            {
                if (in_result)
                {
                    AlertBox.Show("Purchases have been restored.", () =>
                    {
                        if (in_onRestoreCallBack != null) in_onRestoreCallBack();
                    }, "OK");
                }
                else
                {
                    // no restore was made. Alert error to user.
                    AlertBox.Show("Unable to restore purchases at this time.", null, "OK");
                }
                // Released inside the callback, after the alert is shown, so no new operation can
                // start while the restore is pending.
                TransactionLocked = false;
            });
        }

        private void PlatformGetPriceForPurchaseItem(string in_purchaseableItem, ref string in_priceString)
        {
            foreach (Product p in _controller.products.all)
            {
                if (p.definition.id == in_purchaseableItem)
                {
                    in_priceString = p.metadata.localizedPriceString;
                    return;
                }
            }
        }

        #endregion
    }
}

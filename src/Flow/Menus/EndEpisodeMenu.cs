/*
 * Decides what follows a finished episode. Start works out the next episode number and its
 * purchase item. Dismissing the title card then leads three ways: the end-game display when past
 * the last episode, straight into the next episode when it is unlocked, or the purchase display.
 * Purchase callbacks check the unlock again and advance on success.
 */
using UnityEngine;
using UnityEngine.UI;

using LongStory.IAP;
using LongStory.Ads;
using LongStory.App;
using LongStory.Serialization;
using LongStory.Configuration;
using LongStory.Localization;
using LongStory.UI.Dialogues;
using LongStory.Utils;

namespace LongStory.Flow.Menus
{
    public class EndEpisodeMenu : PurchaseMenu
    {
        [Header("References")]
        [Tooltip("UI to show when the next episode needs to be displayed.")]
        public GameObject purchaseNeededDisplay;
        [Tooltip("UI to show when the last episode has been completed.")]
        public GameObject endGameDisplay;
        [Tooltip("Button to load the Episodes menu.")]
        public GameObject goToEpisodesButton;
        [Tooltip("Clicking this loads the primary UI for this menu.")]
        public Button dismissTitleCardButton;

        void Start()
        {
            androidBackButtonCallback = GoToEpisodes;

            // For example, if CurrentEpisode maps to episode 3 this gives 4; a result above
            // lastEpisodeNumber later selects the end-game display.
            selectedNextEpisode
                = Episodes.GetNumberForEpisode(SaveFile.CurrentEpisode) + 1;

            if(!UpdateBundleAvailability())
            {
                goToEpisodesButton.transform.position = buyBundleButton.transform.position;
            }

            purchaseItemForSelectedEpisode
                = Episodes.GetPurchasableItemForEpisode(selectedNextEpisode, false);
            
            purchaseNeededDisplay.SetActive(false);
            endGameDisplay.SetActive(false);
            // The button is disabled on its first click, so the title card is dismissed once per
            // load.
            dismissTitleCardButton.interactable = true;
        }

        void OnEnable()
        {
            // This repeats the check in Start, so the button position is corrected whenever the
            // object is enabled again.
            if(!UpdateBundleAvailability())
            {
                goToEpisodesButton.transform.position = buyBundleButton.transform.position;
            }
        }

        void InitializePurchaseMenu()
        {
            purchaseNeededDisplay.SetActive(true);
        }

        void InitializeEndGameMenu()
        {
            endGameDisplay.SetActive(true);
        }

        public void DismissTitleCard()
        {
            dismissTitleCardButton.interactable = false;

            if(selectedNextEpisode > ApplicationManager.instance.episodes.lastEpisodeNumber)
            {
                InitializeEndGameMenu();
            }
            else if(IAPUtils.IsEpisodeUnlockedByNumber(selectedNextEpisode))
            {
                AdvanceToNextEpisode();
            }
            else
            {
                InitializePurchaseMenu();
            }
        }

        /// <summary>
        /// Pinning selectedNextEpisode to 2 makes OnBuyComplete test and advance into episode 2.
        /// </summary>
        public override void BuyDiscountedEpisodeAfterCompletedAd()
        {
            discountAvailable = true;
            selectedNextEpisode = 2;
            IAPManager.instance.Buy(Constants.PurchasableItems.EPISODE2_DISCOUNT, OnBuyComplete);
        }

        public override void OnBuyComplete()
        {
            if(IAPUtils.IsEpisodeUnlockedByNumber(selectedNextEpisode))
            {
                AdvanceToNextEpisode();
            }
            else
            {
                AlertBox.Show("No purchase made.", null, "OK");
            }
        }

        /// <summary>
        /// A bundle purchase takes the same path: advance only if selectedNextEpisode is now
        /// unlocked.
        /// </summary>
        public override void OnBuyBundleComplete()
        {
            OnBuyComplete();
        }

        /// <summary>
        /// Points the save at the start of the episode, using its base URL, its initialization file
        /// and position "0". It then bookmarks and autosaves before loading the game scene.
        /// </summary>
        void AdvanceToNextEpisode()
        {
            SaveFile.BaseURL
                = Episodes.GetBaseURLForEpisode(selectedNextEpisode);
            SaveFile.Filename = Episodes.EpisodeInitializationFilename();
            SaveFile.PositionInFile = "0";

            SaveFile.SaveToBookmark();
            SaveFile.Autosave();
            GoToGame();
        }
    }
}

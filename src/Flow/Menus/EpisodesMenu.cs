/*
 * Drives the episode list. SelectEpisode shows the preview text and texture, the lock state and
 * the play or buy button, and records the episode and its purchase item. Play routes to character
 * creation when the slot has no save. It repoints the save when a different episode is chosen, and
 * warns when the episode is not playable. Purchase callbacks refresh the lock display for one
 * episode or, after a bundle, for every number from firstEpisodeNumber to lastEpisodeNumber.
 */
using UnityEngine;
using UnityEngine.UI;

using LongStory.IAP;
using LongStory.Ads;
using LongStory.App;
using LongStory.Audio;
using LongStory.Constants;
using LongStory.Serialization;
using LongStory.Configuration;
using LongStory.Localization;
using LongStory.UI;
using LongStory.UI.Dialogues;
using LongStory.Utils;

namespace LongStory.Flow.Menus
{
    public class EpisodesMenu : PurchaseMenu
    {
        [Header("References")]
        [Tooltip("Manages the selection of an episode menu item from a list of similar items.")]
        public SelectCurrentEpisodeMenuItem episodeMenu;
        [Tooltip("A text blurb that hints at the content of the selected episode.")]
        public Text previewDescription;
        [Tooltip("A background image the represents the selected episode.")]
        public RawImage previewBackground;
        [Tooltip("Text describing an unpurchased episode.")]
        public GameObject lockText;
        [Tooltip("Icon that denotes an unpurchased episode.")]
        public GameObject lockImage;
        [Tooltip("Instructions for launching into an episode for switch.")]
        public DisplayForPlatform switchInstructions;
        [Tooltip("Begin play at the current episode button.")]
        public Button playEpisode;
        [Tooltip("Purchase episode button.")]
        public Button buyEpisode;
        [Tooltip("Button to request prior purchases on the player's mobile account be restored.")]
        public Button restorePurchasesButton;
        [Tooltip("Discounted purchase button.")]
        public GameObject saleButton;

        void Start()
        {
            androidBackButtonCallback = GoToMainMenu;

            UpdateBundleAvailability();

            if(AdManager.WatchedAdvertisement)
            {
                AdManager.SaleCompleted();
                SelectEpisode(ApplicationManager.instance.episodes.discountEpisodeNumber);
            }

            // Bandaid fix for the error on instant purchase of
            // "Chapter Eight Unlock Now" IAP on Android and iOS
            // where the purchase items load indefinitely.
            if(Time.time > 5*60)
            {
                // Time.time counts seconds since startup, so this reload only happens once the app
                // has run more than 300 seconds.
                IAPManager.instance.ReloadItems();
            }
        }

        void OnEnable()
        {
            UpdateBundleAvailability();
        }

        public void SelectEpisode(int in_episodeNumber)
        {
            previewDescription.text
                = Episodes.GetPreviewStringForEpisode(in_episodeNumber);

            string textureName
                = Episodes.GetPreviewTextureNameForEpisodeNumber(in_episodeNumber);

            // Resources.Load returns null when no texture of that name exists under a Resources
            // folder, which leaves the preview blank.
            previewBackground.texture
                = Resources.Load<Texture>(textureName);

            // Playability and purchase are checked separately. A bought episode whose earlier
            // episode is unfinished shows the lock icon and text here, yet
            // UpdateUIForEpisodeUnlockState still shows the play button, left non-interactable.
            if(SaveFile.IsEpisodePlayable(in_episodeNumber))
            {
                lockImage.SetActive(false);
                lockText.SetActive(false);
                switchInstructions.SetActive(true);
                playEpisode.interactable = true;
            }
            else
            {
                lockImage.SetActive(true);
                lockText.SetActive(true);
                switchInstructions.SetActive(false);
                playEpisode.interactable = false;
            }

            selectedNextEpisode = in_episodeNumber;

            UpdateUIForEpisodeUnlockState(in_episodeNumber);

            purchaseItemForSelectedEpisode
                = Episodes.GetPurchasableItemForEpisode(in_episodeNumber, false);
        }

        public void Play()
        {
            if(!SaveFile.SaveExistsForSlot(Settings.SaveSlot))
            {
                GoToCharacter();
            }
            else if(SaveFile.IsEpisodePlayable(selectedNextEpisode))
            {
                // The save is repointed only when the chosen episode differs from the one its
                // BaseURL belongs to. For example, with a save in episode 3 at position "57",
                // choosing 3 keeps "57" and choosing 4 resets to "0".
                if(selectedNextEpisode != Episodes.GetEpisodeNumberFromBaseURL(SaveFile.BaseURL))
                {
                    SaveFile.BaseURL = Episodes.GetBaseURLForEpisode(selectedNextEpisode);
                    SaveFile.Filename = Episodes.EpisodeInitializationFilename();
                    SaveFile.PositionInFile = "0";
                    SaveFile.Autosave();
                }

                AudioManager.instance.SilenceAudio(); //~ Avoids overlap before transition.

                GoToGame();
            }
            else
            {
                AlertBox.Show
                (
                    Localizer.GetString("Please finish the prior\nepisode before\nbeginning this one."),
                    null,
                    "OK"
                );
            }
        }

        public void RestorePurchases()
        {
            Debug.Log("Restore purchase button pressed");
            AlertBox.Show
            (
                Localizer.GetString("Purchases were restored on install."),
                null,
                "OK"
            );
        }

        public override void BuyDiscountedEpisodeAfterCompletedAd()
        {
            discountAvailable = true;
            saleButton.SetActive(false);

            Episodes.UpdatePriceForEpisode
            (
                ApplicationManager.instance.episodes.discountEpisodeNumber,
                IAPManager.instance.GetPriceForPurchaseItem(PurchasableItems.EPISODE2_DISCOUNT)
            );

            // Button indices start at 0 while episode numbers start at 1, so discount episode 2
            // maps to episodeButtons[1].
            int episodeIndex
                = ApplicationManager.instance.episodes.discountEpisodeNumber
                    -
                    1;

            // The EpisodePurchaseDisplay component sits on the button's parent object, not on the
            // button.
            GameObject episodeButtonModel = episodeMenu.episodeButtons[episodeIndex].transform.parent.gameObject;
            EpisodePurchaseDisplay display = episodeButtonModel.GetComponent<EpisodePurchaseDisplay>();

            display.SetLocked();

            selectedNextEpisode = 2;
            IAPManager.instance.Buy(Constants.PurchasableItems.EPISODE2_DISCOUNT, OnBuyComplete);
        }

        /// <summary>
        /// On success only the selected episode's UI is refreshed; on failure nothing in the list
        /// changes.
        /// </summary>
        public override void OnBuyComplete()
        {
            if(IAPUtils.IsEpisodeUnlockedByNumber(selectedNextEpisode))
            {
                UpdateUIForEpisodeUnlockState(selectedNextEpisode);
            }
            else
            {
                AlertBox.Show
                (
                    "No purchase made.",
                    null,
                    "OK"
                );
            }
        }

        /// <summary>
        /// After a bundle, every episode entry is refreshed rather than only the selected one.
        /// </summary>
        public override void OnBuyBundleComplete()
        {
            Debug.Log("Bundle bought.");
            buyBundleButton.SetActive(false);
            UpdateEpisodesUI();
        }

        void UpdateEpisodesUI()
        {
            // Both ends are inclusive: with first 1 and last 7, seven entries are refreshed.
            for
            (
                int i = ApplicationManager.instance.episodes.firstEpisodeNumber;
                i <= ApplicationManager.instance.episodes.lastEpisodeNumber;
                ++i
            )
            {
                UpdateUIForEpisodeUnlockState(i);
            }
        }

        /// <summary>
        /// buyEpisode and playEpisode are shared by all entries, so each call leaves them matching
        /// the episode passed. After UpdateEpisodesUI they reflect lastEpisodeNumber, and the last
        /// unlocked entry ends up selected.
        /// </summary>
        void UpdateUIForEpisodeUnlockState(int in_episodeNumber)
        {
            if(IAPUtils.IsEpisodeUnlockedByNumber(in_episodeNumber))
            {
                Debug.Log("Episode " + in_episodeNumber + " is unlocked.");

                buyEpisode.gameObject.SetActive(false);
                // showOnPlatform is a bit mask. With a current platform bit of 4, a mask of 5
                // shows the button and a mask of 3 leaves it as it was.
                if((RuntimePlatformHelper.GetCurrentPlatform() & playEpisode.GetComponent<DisplayForPlatform>().showOnPlatform) > 0)
                {
                    playEpisode.gameObject.SetActive(true);
                }

                int indexFromEpisodeNumber = in_episodeNumber - 1; //~ Assumes that in_episodeNumber beginsAt 1 and that their relative menu position (top to bottom) matches.
                GameObject episodeButtonModel = episodeMenu.episodeButtons[indexFromEpisodeNumber].transform.parent.gameObject;
                EpisodePurchaseDisplay display = episodeButtonModel.GetComponent<EpisodePurchaseDisplay>();

                display.SetUnlocked();

                // Select moves UI focus to this entry, so keyboard or controller navigation
                // continues from it.
                episodeMenu.episodeButtons[indexFromEpisodeNumber].GetComponent<Button>().Select();
            }
            else
            {
                Debug.Log("Episode " + in_episodeNumber + " is locked.");

                // In the locked case play is hidden outright, without the platform check.
                buyEpisode.gameObject.SetActive(true);
                playEpisode.gameObject.SetActive(false);
            }
        }
    }
}

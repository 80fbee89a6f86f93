/*
 * Drives rewarded-video ads for episode purchases through the Chartboost SDK. One persistent
 * instance adds the SDK component on start and caches a video. ShowAd plays the video, or shows an
 * alert when the SDK is not ready. SDK callbacks, subscribed while the component is enabled,
 * report failures and trigger a discounted purchase on completion. The static WatchedAdvertisement
 * flag stays set until SaleCompleted clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ChartboostSDK;
using LongStory.UI.Dialogues;
using LongStory.Audio;
using LongStory.App;
using LongStory.Flow.Menus;

namespace LongStory.Ads
{
    /// <summary>
    /// Class for handling sale / ad management within Episode Selection (Menu).
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        #region Public Variables

        /// <summary>
        /// Set in Awake to the first instance, so every caller reaches the same persistent object.
        /// </summary>
        [Header("Singleton")]
        [Tooltip("Set programmatically, for use only via code.")]
        public static AdManager instance;

        #endregion

        #region Public Properties

        /// <summary>
        /// Becomes true as soon as ShowAd starts a video, not when the video completes, and stays
        /// true until SaleCompleted resets it.
        /// </summary>
        public static bool WatchedAdvertisement { get; private set; }

        #endregion

        #region Main Methods

        private void Awake()
        {
            // Destroy(this) in the else branch removes only this component, leaving a duplicate's
            // GameObject in the scene.
            if (!instance)
            {
                instance = this;

                DontDestroyOnLoad(gameObject);
            }
            else Destroy(this);
        }

        private void Start()
        {
            // The SDK component is attached to this object, which is kept across scene loads. A
            // rewarded video is then requested for the same default location that ShowAd later
            // plays.
            gameObject.AddComponent<Chartboost>();

            Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
        }

        #endregion

        #region Ad Functionality
        public void ShowAd()
        {
            if (Chartboost.isInitialized())
            {
                // From the main menu the Episodes scene is loaded first, so that an EpisodesMenu
                // can be present for DidCompleteRewardedVideo to find.
                if(SceneManager.GetActiveScene().name == "MainMenu")
                {
                    SceneManager.LoadScene("Episodes");
                }

                AudioManager.instance.SilenceAudio();

                Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);

                WatchedAdvertisement = true;
            }
            else
            {
                // Without an initialized SDK nothing plays and WatchedAdvertisement is left
                // unchanged; the player sees the configured ads-unavailable message with a single
                // OK button.
                AlertBox.Show(
                    ApplicationManager.instance.errorHandling.adsUnavailableMessage,
                    null,
                    "OK"
                );
            }
        }

        #endregion

        #region Event Subscription / Unsubscription

        public void OnEnable()
        {
            //Chartboost rewarded video events
            Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += DidDismissRewardedVideo;
            Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
            Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
        }

        /// <summary>
        /// Removing the same handlers stops the static SDK events from calling into a disabled or
        /// destroyed component.
        /// </summary>
        public void OnDisable()
        {
            //Chartboost rewarded video events
            Chartboost.didFailToLoadRewardedVideo -= DidFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo -= DidDismissRewardedVideo;
            Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
            Chartboost.didCacheRewardedVideo -= DidCacheRewardedVideo;
        }

        #endregion

        #region Chartboost Callbacks

        private void DidFailToLoadRewardedVideo(CBLocation in_location, CBImpressionError in_error)
        {
            Debug.Log(string.Format("DidFailToLoadRewardedVideo: {0} at location {1}", in_error, in_location));

            AlertBox.Show(
                    ApplicationManager.instance.errorHandling.adsUnavailableMessage,
                    null,
                    "OK"
                );
        }

        private void DidDismissRewardedVideo(CBLocation in_location)
        {
            Debug.Log("DidDismissRewardedVideo: " + in_location);
        }

        private void DidCompleteRewardedVideo(CBLocation in_location, int in_reward)
        {
            Debug.Log("DidCompleteRewardedVideo: " + in_location);

            // EpisodesMenu is preferred, and EndEpisodeMenu is tried only when none exists. Both
            // are used as PurchaseMenu. When neither is found, a completed ad triggers no
            // purchase.
            PurchaseMenu menu = FindObjectOfType<EpisodesMenu>();
            if (menu == null) {
                menu = FindObjectOfType<EndEpisodeMenu> ();
            }

            if(null != menu)
            {
                Debug.Log("Triggering discount purchase.");
                menu.BuyDiscountedEpisodeAfterCompletedAd();
            }
        }


        private void DidCacheRewardedVideo(CBLocation in_location)
        {
            Debug.Log("DidCacheRewardedVideo: " + in_location);
        }

        #endregion

        #region Other

        /// <summary>
        /// Clears WatchedAdvertisement; until this runs, every reader treats the video from the
        /// last ShowAd as watched.
        /// </summary>
        public static void SaleCompleted()
        {
            WatchedAdvertisement = false;
        }

        #endregion
    }
}

/*
 * Shows a menu entry's lock state for one episode, refreshed each time the entry is enabled, and
 * uses IAPUtils for the unlock check.
 */
using LongStory.Configuration;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class EpisodePurchaseDisplay : MonoBehaviour
	{
        [Header("Configuration")]
        [Tooltip("The number (not index) of the Episode corresponding to this menu entry.")]
        public int episodeNumber;

        [Header("UI Child References")]
        [Tooltip("The button that selects the corresponding Episode.")]
        public Button episodeButton;
        [Tooltip("The Image that indicates whether or not the corresponding Episode has been purchased.")]
        public Image lockImage;
        [Tooltip("The Text that indicates the corresponding Episode's price.")]
        public Text priceText;

        private void OnEnable()
        {
            if (IAPUtils.IsEpisodeUnlockedByNumber(episodeNumber))
                SetUnlocked();
            else
                SetUnlocked();
        }

        public void SetLocked()
        {
            // Locking shows the price text and the lock image; unlocking only hides the image.
            priceText.text = Episodes.GetPriceForEpisode(episodeNumber);
            lockImage.gameObject.SetActive(true);
        }

        public void SetUnlocked()
        {
            lockImage.gameObject.SetActive(false);
        }
    }
}

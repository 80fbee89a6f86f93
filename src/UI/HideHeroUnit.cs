/*
 * Keeps the object hidden once episode two is unlocked, rechecking at start and on each
 * status-change event while enabled.
 */
using LongStory.App;
using UnityEngine;

namespace LongStory.UI
{
	public class HideHeroUnit : MonoBehaviour
	{
        // Use this for initialization
        private void Start()
        {
            UpdateVisibility();
        }

        private void OnEnable()
        {
            Settings.onEpisodeTwoStatusChanged += UpdateVisibility;
        }

        private void OnDisable()
        {
            Settings.onEpisodeTwoStatusChanged -= UpdateVisibility;
        }

        public void UpdateVisibility()
        {
            // Deactivating here triggers OnDisable, which unsubscribes the handler.
            gameObject.SetActive(!Settings.EpisodeTwoUnlocked);
        }
    }
}

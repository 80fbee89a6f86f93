/*
 * On Start, this shows one of two menu groups according to RuntimePlatformHelper.IsDesktop and
 * hides the other.
 */
using UnityEngine;
using LongStory.Utils;

namespace LongStory.UI {

    public class ActivateQuitButtonForSteam : MonoBehaviour {

        [Header("References")]
        [Tooltip("Menu items to be activates only on desktop builds.")]
        public GameObject steamMenuItems;
        [Tooltip("Menu items to be activates on non-desktop builds.")]
        public GameObject standardMenuItems;
        
        /// <summary>
        /// Desktop builds show the desktop items, all others the standard ones.
        /// </summary>
        private void Start() {
            // IsDesktop is called once for each group, so exactly one group stays active only if
            // both calls return the same answer.
            steamMenuItems.SetActive(RuntimePlatformHelper.IsDesktop());
            standardMenuItems.SetActive(!RuntimePlatformHelper.IsDesktop());
        }
    }
}

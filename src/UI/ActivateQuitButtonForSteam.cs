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
        /// Desktop items are always hidden here, whatever the build.
        /// </summary>
        private void Start() {
            steamMenuItems.SetActive(false);
            standardMenuItems.SetActive(true);
        }
    }
}

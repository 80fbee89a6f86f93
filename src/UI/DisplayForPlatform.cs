/*
 * Shows or hides the object by whether the current platform's flag bit overlaps showOnPlatform.
 */
using LongStory.App;
using LongStory.Constants;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.UI
{
	public class DisplayForPlatform : MonoBehaviour
	{
        [EnumFlag]
        [Tooltip("The platforms on which this should be visible and active.")]
        public SupportedPlatforms showOnPlatform;

		// Use this for initialization
		void Start ()
		{
            gameObject.SetActive(((RuntimePlatformHelper.GetCurrentPlatform() & showOnPlatform) > 0));
        }

        public void SetActive(bool in_value)
        {
            // On platforms outside the mask, requests are ignored, so the object stays hidden.
            if (((RuntimePlatformHelper.GetCurrentPlatform() & showOnPlatform) > 0))
                gameObject.SetActive(in_value);
        }
    }
}

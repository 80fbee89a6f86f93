/*
 * Writes the next episode's number into the continuation and purchase texts when the scene starts.
 */
using LongStory.Configuration;
using LongStory.Localization;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
    public class EndOfEpisodeTextUpdater : MonoBehaviour
    {
        [Header("References")]
        [Tooltip("Text to display if the next Episode has been purchased.")]
        public Text toBeContinuedText;
        [Tooltip("Text to display if the next Episode has not been purchased.")]
        public Text buyEpisodeText;

        // Use this for initialization
        private void Start()
        {
            // Only the prefixes are localized and the number is appended, so current episode 2
            // gives a localized Buy Episode prefix followed by 3.
            int _next = Episodes.GetNumberForEpisode(SaveFile.CurrentEpisode) + 1;

            toBeContinuedText.text = Localizer.GetString("TO BE CONTINUED IN\nEPISODE ") + _next + "!";
            buyEpisodeText.text = Localizer.GetString("Buy Episode ") + _next;            
        }
    }
}

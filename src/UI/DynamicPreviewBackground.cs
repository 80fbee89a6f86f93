/*
 * Picks a background texture by the current save's episode number and loads it from Resources at
 * start.
 */
using LongStory.App;
using LongStory.Configuration;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class DynamicPreviewBackground : MonoBehaviour
	{
        [Header("Configuration")]
        [Tooltip("If true, select the texture associated with the next Episode instead of the current one.")]
        public bool useNextEpisodeTitleCard = false;

        [Header("References")]
        [Tooltip("The graphical component used to display the image.")]
        public RawImage previewBackground;

		// Use this for initialization
		private void Start ()
		{
            int _episodeNumber = Episodes.GetNumberForEpisode(SaveFile.CurrentEpisode);
            // Past the last configured episode, the previous number is used: with last episode 5,
            // a current number of 6 becomes 5.
            if (_episodeNumber > ApplicationManager.instance.episodes.lastEpisodeNumber)
                _episodeNumber--;

            // The next-episode option loads the title card for number + 1.
            string _textureName = (useNextEpisodeTitleCard) ? (Episodes.GetTitleCardTextureNameForEpisodeNumber(_episodeNumber + 1)) : (Episodes.GetPreviewTextureNameForEpisodeNumber(_episodeNumber));
            previewBackground.texture = Resources.Load<Texture>(_textureName);
        }
	}
}

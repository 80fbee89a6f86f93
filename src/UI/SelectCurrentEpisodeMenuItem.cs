/*
 * When the object is enabled, it opens the tab that holds the saved current episode, then selects
 * that episode's button. For both, it selects the button and fires its click handlers, so each
 * acts as if the user had pressed it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using LongStory.Configuration;
using LongStory.Serialization;

namespace LongStory.UI
{
	public class SelectCurrentEpisodeMenuItem : MonoBehaviour
	{
		#region properties

		[Header("UI Child References")]
		[Tooltip("All of the episode selection buttons.")]
		public List<Button> episodeButtons;
		[Tooltip("Tab that displays the normal episodes.")]
		public Button episodeListTabButton;
		[Tooltip("Tab that displays the special episodes.")]
		public Button specialListTabButton;
		[Tooltip("Numbers of each episode that is special.")]
		public List<int> specialEpisodes;

		#endregion

		#region initialization
		#endregion

		#region behaviors
		private void OnEnable()
		{
			SelectMenuList();
			SelectEpisode();
		}

		private void SelectMenuList()
		{
			int episodeNumberAsInt = Episodes.GetNumberForEpisode(SaveFile.CurrentEpisode);
			// An episode counts as special only if its number is listed in specialEpisodes; every
			// other episode uses the normal list tab.
			if (specialEpisodes.Contains(episodeNumberAsInt))
			{
				specialListTabButton.Select();
				specialListTabButton.onClick.Invoke();                
            }
            else
            {
				episodeListTabButton.Select();
				episodeListTabButton.onClick.Invoke();
            }
		}

		private void SelectEpisode()
		{
			// Episode numbers start at 1 while the button list starts at 0, so episode 3 maps to
			// episodeButtons[2]. The list is indexed by episode number across both tabs.
			int episodeNumberAsInt = Episodes.GetNumberForEpisode(SaveFile.CurrentEpisode) - 1;
			episodeButtons[episodeNumberAsInt].Select();
			episodeButtons[episodeNumberAsInt].onClick.Invoke();
		}
		#endregion
	}
}

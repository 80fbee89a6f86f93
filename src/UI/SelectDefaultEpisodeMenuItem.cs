/*
 * Each time the object is enabled, it waits one frame, then selects the default episode button and
 * fires its click handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using LongStory.Configuration;
using LongStory.Serialization;

namespace LongStory.UI
{
	public class SelectDefaultEpisodeMenuItem : MonoBehaviour
	{
		#region properties

		[Header("UI Child References")]
		[Tooltip("The first element to select.")]
		public Button defaultEpisodeButton;

		#endregion

		#region initialization
		#endregion

		#region behaviors
		private void OnEnable()
		{
			StartCoroutine(SelectAfterOneFrame());
		}

		private void SelectEpisode()
		{
			defaultEpisodeButton.Select();
			defaultEpisodeButton.onClick.Invoke();
		}
		#endregion

		#region automation
		private IEnumerator SelectAfterOneFrame()
		{
			// Yielding null resumes on the next frame, so the selection runs after the enable that
			// started it.
			yield return null;
			SelectEpisode();
		}
		#endregion
	}
}

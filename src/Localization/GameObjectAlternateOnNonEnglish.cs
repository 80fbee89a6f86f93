using LongStory.App;
using UnityEngine;

namespace LongStory.Localization {
	/// <summary>
	/// Class responsible for ensuring that a default GameObject is hidden while an alternate
	/// GameObject is shown for non-English language selections.
	/// </summary>
	public class GameObjectAlternateOnNonEnglish : MonoBehaviour {
		public GameObject defaultGameObject;
		public GameObject alternateGameObject;

		void Start () {
			//	show the alternate GameObject instead, if the English language was not selected
			if (!string.IsNullOrEmpty(Settings.Language) && Settings.Language != "en") {
				defaultGameObject.SetActive(false);
				alternateGameObject.SetActive(true);
			} else {
				defaultGameObject.SetActive(true);
				alternateGameObject.SetActive(false);
			}
		}
	}
}

using LongStory.App;
using UnityEngine;

namespace LongStory.Localization {
	/// <summary>
	/// Class responsible for hiding a GameObject based on the currently selected language, if it isn't English.
	/// </summary>
	public class HideOnNonEnglish : MonoBehaviour {
		void Start () {
			//	hide this GameObject, if the English language was not selected
			if (!string.IsNullOrEmpty(Settings.Language) && Settings.Language != "en") {
				gameObject.SetActive(false);
			}
		}
	}
}

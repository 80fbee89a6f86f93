using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Localization {
	/// <summary>
	/// Class responsible for using the LocalizationManager to swap a UI Text object's text
	/// (if it exists) for a translated version.
	/// </summary>
	public class ComponentTextLocalizer : MonoBehaviour {
		// PROPERTIES ////////////////////////////////////////////////////////
		public Text textComponentToTranslate;

		void Start() {
			if (null != textComponentToTranslate && !string.IsNullOrEmpty(textComponentToTranslate.text)) {
				//	for Unity >=5.3.x
				textComponentToTranslate.text = Localizer.GetString(textComponentToTranslate.text.Replace(" />", "/>"));
			}
		}
	}
}

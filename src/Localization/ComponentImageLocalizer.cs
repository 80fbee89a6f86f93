using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Localization {
	/// <summary>
	/// Class responsible for using the LocalizationManager to swap a UI RawImage texture
	/// (if it exists) for a localized equivalent.
	/// </summary>
	public class ComponentImageLocalizer : MonoBehaviour {
		// PROPERTIES ////////////////////////////////////////////////////////
		public RawImage imageComponentToTranslate;

		void Start() {
			// mainTexture is read before any null check on the texture itself, so the component
			// must have a texture assigned.
			if (null != imageComponentToTranslate && !string.IsNullOrEmpty(imageComponentToTranslate.mainTexture.name)) {
				string localizedName = Localizer.GetResourceName(imageComponentToTranslate.mainTexture.name);
				// GetResourceName returns null when no replacement is registered or the language
				// is English, leaving the original texture in place.
				if (!string.IsNullOrEmpty(localizedName)) {
					imageComponentToTranslate.texture = Resources.Load<Texture>(localizedName);
				}
			}
		}
	}
}

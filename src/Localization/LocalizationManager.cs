using System;
using LongStory.App;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.Localization {
	/// <summary>
	/// Class responsible for setting the target language for the game's story text and helper subsystems.
	/// </summary>
	public class LocalizationManager : MonoBehaviour {
		/// <summary>
		/// The language in which the game will be played, as an ISO 639 code.
		/// </summary>
		[Header("Configuration")]
		[Tooltip("The language in which the game will be played, as an ISO 639 code.")]
		public string targetLanguage;

		void Awake() {
			// Language setup waits for application initialization, so Localizer calls made by
			// Start methods before that event fire will hit the "not set up" error.
			ApplicationManager.OnInitializeCompleted += this.SetLanguage;
		}

		void SetLanguage(object in_sender, EventArgs in_eventArguments) {
			NewCharacterDetails.language = targetLanguage;
			Localizer.SetUp(targetLanguage);
			// Unsubscribes after one run so the static event does not keep calling this destroyed
			// instance in later scenes.
			ApplicationManager.OnInitializeCompleted -= this.SetLanguage;	//	no need to carry this over to new scenes
		}
	}
}

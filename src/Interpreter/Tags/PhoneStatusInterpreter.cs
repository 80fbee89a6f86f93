using System.Xml;
using UnityEngine;
using LongStory.App;
using LongStory.UI;
using LongStory.Utils;
using LongStory.Localization;

namespace LongStory.Interpreter.Tags {
	// This interpreter assumes the availability of a Xml Element that contains
	// a localized value for each specified language supported by the game.
	public class PhoneStatusInterpreter : MonoBehaviour {

		public static void InterpretTag(XmlNode in_node) {
			GameController _game = FindObjectOfType<GameController>();
			// The phone is opened only when it is not already shown, so repeated status tags skip
			// the opening step.
			if(!_game.phoneDisplay.isActiveAndEnabled) {
				SharedUI.ShowPhone(_game, true);
				_game.phoneDisplay.firstMessageReceivedThisSession = true;
			}
			SharedUI.HideSpeaker(_game);
			_game.HideDialogue();
			// Stripping the en wrapper leaves the inner text to use as the localization key. " />"
			// is then collapsed to "/>" before tags are replaced.
			string data = SharedUtils.Remove(SharedUtils.Remove(in_node.InnerXml, "<en>"), "</en>");
			_game.phoneDisplay.SetStatus(SharedUI.ReplaceTags(Localizer.GetString(data).Replace(" />", "/>")));
			LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToTransitionOnPhoneMessage, () => { 
				// Pending text is cleared only when the delay ends, just before advancing.
				_game.PhoneHasPendingText = false;
				_game.AdvanceStory();
			});
		}
	}
}

/*
 * Shows the phone through SharedUI and flags that the first message of this session was received.
 * The story advances once the configured phone-mode transition time has passed.
 */
using System.Xml;
using UnityEngine;
using LongStory.UI;
using LongStory.Utils;
using LongStory.App;

namespace LongStory.Interpreter.Tags {
	public class PhoneStartInterpreter: MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			GameController _game = FindObjectOfType<GameController>();
			
			SharedUI.ShowPhone(_game, true);
			
			_game.phoneDisplay.firstMessageReceivedThisSession = true;
			LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToTransitionPhoneMode, _game.AdvanceStory);
		}
	}
}

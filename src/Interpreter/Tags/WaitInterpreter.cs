/*
 * Waits the number of seconds given in the tag's inner text, then advances the story through
 * LeanTween.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;

namespace LongStory.Interpreter.Tags {
	public class WaitInterpreter : MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			Debug.Log("[WaitInterpreter] " + in_node.InnerText + " seconds at " + Time.time);
			GameController game = FindObjectOfType<GameController>();
			float duration;
			// Invariant culture makes "1.5" mean one and a half seconds in every locale. If
			// parsing fails, duration stays 0 and the story advances with no delay.
			float.TryParse(in_node.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration);
			LeanTween.delayedCall(duration, game.AdvanceStory);
		}
	}
}

/*
 * Hides the scene GameController's phone display through SharedUI, then advances the story after a
 * one-second delay.
 */
using System.Xml;
using UnityEngine;
using LongStory.UI;
using LongStory.Utils;
using LongStory.App;

namespace LongStory.Interpreter.Tags {
	public class PhoneEndInterpreter: MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			GameController game = FindObjectOfType<GameController>();
			SharedUI.HidePhone(game.phoneDisplay);
			LeanTween.delayedCall(1f, game.AdvanceStory);
		}
	}
}

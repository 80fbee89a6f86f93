/*
 * Adds an image message, named by the tag's inner text, to the phone display as sent by the saved
 * speaker, then advances the story at once.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;
using LongStory.UI;
using LongStory.Serialization;

namespace LongStory.Interpreter.Tags {
	public class PhoneImageInterpreter : MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			GameController game = FindObjectOfType<GameController>();
			game.phoneDisplay.AddImageMessage(in_node.InnerText, SaveFile.Speaker);
			game.AdvanceStory();
		}
	}
}

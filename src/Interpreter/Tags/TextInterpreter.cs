/*
 * Localizes the tag's "en" text, rewrites its tags and splits it on "|" into dialogue segments.
 * The segments go to the active display before the story advances. The static DIALOGUE list is
 * cleared and refilled on each call, so the same list instance is passed every time.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using LongStory.App;
using LongStory.Localization;
using static LongStory.Utils.XmlUtils;
using static LongStory.Utils.SharedUI;

namespace LongStory.Interpreter.Tags {
	public class TextInterpreter : MonoBehaviour {
		private static readonly List<string> DIALOGUE = new List<string>();

		public static void InterpretTag(XmlNode in_node) {
			GameController game = FindObjectOfType<GameController>();
			
			string data = GetStringValue(in_node, "en", false);
			data = ReplaceTags(Localizer.GetString(data).Replace(" />", "/>"));
			
			// StringSplitOptions.None keeps empty segments, so "A|B|" gives "A", "B" and "".
			string[] dialogueSegments = data.Split(new string[] { "|" }, System.StringSplitOptions.None);
			DIALOGUE.Clear();
			foreach (string dialogueSegment in dialogueSegments) {
				DIALOGUE.Add(dialogueSegment);
			}
			SetDialogueOnActiveDisplay(DIALOGUE, game);
			game.AdvanceStory();
		}
	}
}

/*
 * Localizes and splits the tag's "en" text like a text tag, but into a new list each call. The
 * segments are passed to SetDialogueSegments with the "thought" style. In phone display mode, the
 * saved speaker, mood and nickname are applied again so the speaker profile shows. The story then
 * advances.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using LongStory.Localization;
using LongStory.App;
using LongStory.UI;
using LongStory.Serialization;
using static LongStory.Utils.XmlUtils;
using static LongStory.Utils.SharedUI;

namespace LongStory.Interpreter.Tags {
	public class ThoughtInterpreter : MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			GameController game = FindObjectOfType<GameController>();

			string data = GetStringValue(in_node, "en", false);
			data = ReplaceTags(Localizer.GetString(data).Replace(" />", "/>"));
			string[] dialogueSegments = data.Split(new string[] { "|" }, System.StringSplitOptions.None);
			List<string> dialogue = new List<string>();
			foreach (string dialogueSegment in dialogueSegments) {
				dialogue.Add(dialogueSegment);
			}

			game.SetDialogueSegments(dialogue, "thought", false);

			// The speaker profile is restored only in phone mode; other modes leave the speaker
			// display as it is.
			if (SaveFile.DisplayMode == "phone") {
				ShowSpeakerProfileAsSpecialException(game);
			}
			game.AdvanceStory();
		}

		static void ShowSpeakerProfileAsSpecialException(GameController in_game) {
			SetSpeaker(SaveFile.Speaker, SaveFile.SpeakerMood, SaveFile.SpeakerNickname, in_game);
		}
	}
}

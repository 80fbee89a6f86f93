/*
 * Presents a player choice. The save is bookmarked first. Choice node ids are taken from the tag's
 * "|"-separated inner text, and each id's node is looked up for its "emoji" and "choicetext". The
 * player is made the speaker, and in phone mode the speaker and dialogue are hidden. The phone or
 * standard UserChoiceDisplay then receives the node ids and is shown with the texts and emoji.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;
using LongStory.Serialization;
using LongStory.UI;
using static LongStory.Utils.XmlUtils;
using static LongStory.Utils.SharedUI;
using LongStory.Utils;

namespace LongStory.Interpreter.Tags {
	public class UserChoiceInterpreter : MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			SaveFile.SaveToBookmark();

			GameController game = FindObjectOfType<GameController>();

			string[] ids = ExtractIDs(in_node);

			Debug.Log("[UserChoice] Activating userchoice with options: " + in_node.InnerText);

			// There are five slots; any slot beyond the number of ids stays an empty string.
			string[] choiceText = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
			string[] choiceEmoji = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
			ParseTextAndEmoji(ids, choiceEmoji, choiceText);
			EnsurePlayerIsSpeaker(game);
			HideThoughtsInPhoneMode(game);
			UserChoiceDisplay choiceDisplay = SaveFile.DisplayMode == "phone" ? game.phoneDisplay.userChoice : game.userChoice;
			SetUpChoiceIDs(choiceDisplay, ids);
			choiceDisplay.Show(choiceText, choiceEmoji, game);
		}

		static void EnsurePlayerIsSpeaker(GameController in_game) {
			if (SaveFile.Speaker != "playerName") {
				SetSpeaker("playerName", "neutral", string.Empty, in_game);
			}
		}

		static void HideThoughtsInPhoneMode(GameController in_game) {
			if (SaveFile.DisplayMode == "phone") {
				HideSpeaker(in_game);
				in_game.HideDialogue();
			}
		}

		static string[] ExtractIDs(XmlNode in_node) {
			// Spaces are removed from the node's own inner text, so the tag node itself is
			// changed.
			in_node.InnerText = in_node.InnerText.Replace(" ", string.Empty);
			string[] returnValue = GetMultipleStringValues(in_node, "|");
			// The ids are reversed: "a|b|c" gives c, b, a, and text and emoji are filled in that
			// order.
			System.Array.Reverse(returnValue);
			return returnValue;
		}

		static void SetUpChoiceIDs(UserChoiceDisplay in_choiceDisplay, string[] in_ids) {
			for (int i = 0; i < in_ids.Length; i++) {
				// In phone mode the index is mirrored, so with c, b, a the choiceNodes become a,
				// b, c. Other modes keep c, b, a, matching the text order.
				in_choiceDisplay.choiceNodes[i] = in_ids[SaveFile.DisplayMode == "phone" ? in_ids.Length - (i + 1) : i];
			}
		}

		static void ParseTextAndEmoji(string[] in_ids, string[] in_emoji, string[] in_text) {
			XMLStoryParser parser = FindObjectOfType<XMLStoryParser>();
			for (int i = 0; i < in_ids.Length; i++) {
				in_emoji[i] = GetStringValue(parser.GetNodeByID(in_ids[i]), "emoji", mandatory: false);
				// choicetext is mandatory while emoji is not, so only the text must exist on each
				// choice node.
				in_text[i] = GetStringValue(parser.GetNodeByID(in_ids[i]), "choicetext", mandatory: true);
			}
		}
	}
}

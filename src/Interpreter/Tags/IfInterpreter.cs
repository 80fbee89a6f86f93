/*
 * Runs a conditional script tag. The condition's key, operator and expected value are read from
 * the first three children of the tag's first child, and the saved value is looked up by key in
 * SaveFile.variables. Only the "equals" operator is handled: it compares the saved and expected
 * strings and picks the "iftrue" or "ifelse" branch. ParseIfBranch then either jumps with GoTo or
 * points XMLStoryParser at the branch's contents, and AdvanceStory continues from there.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;
using static LongStory.Utils.XmlUtils;
using LongStory.Serialization;

namespace LongStory.Interpreter.Tags {
	public class IfInterpreter : MonoBehaviour {
		public static void InterpretTag(XmlNode in_node) {
			ScriptCondition condition = new ScriptCondition(in_node);
			Debug.Log("[IfInterpreter] Key: " + condition.key + "\nOperator: " + condition.operation + "\nsavedValue: " + condition.savedValue + "\nexpectedValue: " + condition.expectedValue);

			if (condition.operation == "equals") {
				GameController game = FindObjectOfType<GameController>();
				// The comparison is ordinal, but both values are lowercased before HandleEmpty, so
				// "Yes" saved and "yes" expected take the iftrue branch.
				ParseIfBranch(game, condition.savedValue == condition.expectedValue ? GetBranch(in_node, "iftrue") : GetBranch(in_node, "ifelse"));
			} else {
				Debug.LogError("ERROR: Unrecognized conditional operator " + condition.operation);
			}
		}

		private class ScriptCondition {
			public readonly string key;
			public readonly string operation;
			public readonly string savedValue;
			public readonly string expectedValue;

			public ScriptCondition(XmlNode in_node) {
				key = GetConditionKey(in_node);
				operation = GetConditionOperator(in_node);
				savedValue = HandleEmpty(GetSavedValue(key));
				expectedValue = HandleEmpty(GetConditionValue(in_node));
			}

			static string GetConditionKey(XmlNode in_node) {
				// The condition child's children are read by position, so the key must come first,
				// then the operator, then the value.
				return in_node.ChildNodes[0].ChildNodes[0].InnerText;
			}

			static string GetConditionOperator(XmlNode in_node) {
				return in_node.ChildNodes[0].ChildNodes[1].InnerText;
			}

			static string GetConditionValue(XmlNode in_node) {
				return in_node.ChildNodes[0].ChildNodes[2].InnerText.ToLower();
			}

			static string GetSavedValue(string in_valueName) {
				string returnValue = null;
				if (SaveFile.variables.ContainsKey(in_valueName)) {
					returnValue = SaveFile.variables[in_valueName];
				}

				// A missing key and an empty stored value both give an empty string.
				return string.IsNullOrEmpty(returnValue) ? string.Empty : returnValue.ToLower();
			}
		}

		public static XmlNode GetBranch(XmlNode in_node, string in_branchName) {
			XmlNode returnValue = null;
			foreach (XmlNode child in in_node.ChildNodes) {
				// A branch element with no children is skipped, so an empty "iftrue" yields null.
				if(child.Name == in_branchName && child.ChildNodes.Count > 0) {
					returnValue = child.ChildNodes[0];
					break;
				}
			}

			return returnValue;
		}

		static void ParseIfBranch(GameController in_game, XmlNode in_branch) {
			// When no branch was found, nothing is called, so the story does not advance from this
			// tag.
			if (in_branch != null) {
				if (in_branch.Name == "next") {
					in_game.GoTo(in_branch.InnerText);
					// A numeric target such as "12" is followed by AdvanceStory. A non-numeric one
					// such as "chapter2" relies on GoTo alone.
					if (NextBranchIsInCurrentScript(in_branch)) {
						in_game.AdvanceStory();
					}
				} else {
					// Inject the branch node into the currentNode of XMLStoryParser, and simply call AdvanceStory
					XMLStoryParser parser = in_game.gameObject.GetComponent<XMLStoryParser>();
					// The parent is the iftrue or ifelse element itself. Resetting the index to 0
					// makes AdvanceStory start at the branch's first child.
					parser.currentNode = in_branch.ParentNode as XmlElement;
					parser.currentChildNodeIndex = 0;
					in_game.AdvanceStory();
				}
			}
		}

		static bool NextBranchIsInCurrentScript(XmlNode in_branch) {
			return int.TryParse(in_branch.InnerText, out _);
		}
	}
}

/*
 * Applies a script tag that sets a story variable. The "key" and "value" elements are parsed
 * first, and the previous value is captured before SaveFile.variables is overwritten. The log line
 * and the debug tool can therefore show both the old and the new value. The debug tool's variable
 * list is then updated, and the story advances.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;
using LongStory.Testing;
using LongStory.UI;
using LongStory.Serialization;
using static LongStory.Utils.XmlUtils;

namespace LongStory.Interpreter.Tags {
	public class SetInterpreter : MonoBehaviour {
		private class ScriptVariable {
			public string name;
			public string newValue;
			public string oldValue;
		}

		public static void InterpretTag(XmlNode in_node) {
			ScriptVariable scriptVariable = ParseScriptVariable(in_node);

			Debug.Log("[SetInterpreter] Changing variable '" + scriptVariable.name + "' from: " + scriptVariable.oldValue + " to: " + scriptVariable.newValue);

			GameController game = FindObjectOfType<GameController>();

			// This write must come after ParseScriptVariable, which has already captured oldValue
			// from the same dictionary.
			SaveFile.variables[scriptVariable.name] = scriptVariable.newValue;
			UpdateDebugTool(scriptVariable, game);
			game.AdvanceStory();
		}

		static ScriptVariable ParseScriptVariable(XmlNode in_node) {
			ScriptVariable scriptVariable = new ScriptVariable {
				name = GetStringValue(in_node, "key", mandatory: false),
				newValue = HandleEmpty(GetStringValue(in_node, "value", mandatory: false))
			};

			// A key not yet in SaveFile.variables takes HandleEmpty("empty") as its old value
			// instead of a stored one.
			scriptVariable.oldValue = SaveFile.variables.ContainsKey(scriptVariable.name) ? SaveFile.variables[scriptVariable.name] : HandleEmpty("empty");
			return scriptVariable;
		}

		static void UpdateDebugTool(ScriptVariable in_variable, GameController in_game) {
			// A null or empty old value is shown as "undefined".
			LongStory.Utils.SharedUI.DisplayDebugStatus(in_variable.name + " = " + in_variable.newValue + " (was " + 
				(string.IsNullOrEmpty(in_variable.oldValue) ? "undefined" : in_variable.oldValue) + ")", in_game.debugTool.variableDebugDisplay);

			PopulateDebugVarFields debugFields = in_game.debugTool.variableDebugContent.GetComponent<PopulateDebugVarFields>();
			// The debug field list is initialized before definedVariables is read, so the lookup
			// below sees the existing fields.
			if (!debugFields.initialized) {
				debugFields.InitializeContent();
			}

			// A name that already has a field gets its text replaced; otherwise
			// CreateDebugVariableField adds a field for it.
			if (debugFields.definedVariables.ContainsKey(in_variable.name)) {
				debugFields.definedVariables[in_variable.name].text = in_variable.newValue;
			} else {
				debugFields.CreateDebugVariableField(in_variable.name, in_variable.newValue);
			}
		}
	}
}

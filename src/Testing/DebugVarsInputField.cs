/*
 * Each instance is one row in the debug variable list. Clicking it opens the shared editor on the
 * DebugTool reached through GameController. It fills in the row's name and the current save value,
 * hides the list, and leaves a callback that updates this row's displayed value.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

using LongStory.App;

namespace LongStory.Testing {
    public class DebugVarsInputField : MonoBehaviour {

        public delegate void UpdateButtonDisplayDelegate(string in_value);
        
        [Header("References")]
        public Text variableName;
        public Text variableValue;

        #region Public Methods and Handlers
        public void EditGivenVariable() {
            var game = FindObjectOfType<GameController>();
            game.debugTool.variableDebugEditorName.text = variableName.text;
            // A name missing from SaveFile.variables shows as "[undefined]" in the old-value
            // field.
            game.debugTool.variableDebugEditorOldValue.text = Serialization.SaveFile.variables.ContainsKey(variableName.text) ? Serialization.SaveFile.variables[variableName.text] : "[undefined]";
            game.debugTool.variableDebugScrollView.gameObject.SetActive(false);
            game.debugTool.variableDebugEditor.gameObject.SetActive(true);
            // The lambda captures this row and replaces any earlier row's callback, so only the
            // row opened last receives updates.
            game.debugTool.updateButtonDisplay = (string in_value) => { variableValue.text = in_value; };
        }
        #endregion
    }
}

/*
 * Debug editor that writes a typed value into SaveFile.variables under a typed name, shows the
 * change on the debug tool's button and status text, then closes the editor. Awake finds the
 * scene's GameController, whose debugTool holds the editor, its input field and the scroll view.
 * CloseEditor clears that input, hides the editor and shows the scroll view again.
 */
using LongStory.App;
using LongStory.Serialization;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Testing
{
    public class DebugAssignValue : MonoBehaviour
    {
        #region Variables
        [Header("References")]
        public Text variableName;
        public Text variableValue;
        private GameController _game;
        #endregion

        #region Class Methods
        public void AssignGivenValue()
        {
            // Overwrites an existing variable or adds a new one.
            SaveFile.variables[variableName.text] = variableValue.text;
            _game.debugTool.updateButtonDisplay(variableValue.text);
            SharedUI.DisplayDebugStatus(variableName.text + " = " + variableValue.text + " (Debug Tool)", _game.debugTool.variableDebugDisplay);
            CloseEditor();
        }

        public void CloseEditor()
        {
            _game.debugTool.variableDebugEditorNewValue.text = string.Empty;
            _game.debugTool.variableDebugEditor.gameObject.SetActive(false);
            _game.debugTool.variableDebugScrollView.gameObject.SetActive(true);
        }
        #endregion

        private void Awake()
        {
            _game = FindObjectOfType<GameController>();
        }
    }
}

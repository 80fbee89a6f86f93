/*
 * This builds one DebugVarsInputField row per SaveFile variable and keeps a map from variable name
 * to that row's value Text, so other code can update a row by name. InitializeContent may be
 * called before Start. The initialized flag stops Start from building the rows a second time.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LongStory.Serialization;

namespace LongStory.Testing {

    public class PopulateDebugVarFields : MonoBehaviour {
        private const string FIELD_PREFAB_NAME = "Debug Var Field";
        
        private Image _fieldPrefab;
        
        [Header("Set at Run Time")]
        public bool initialized;
        public Dictionary<string, Text> definedVariables;

        public void InitializeContent() {
            _fieldPrefab = Resources.Load<Image>(FIELD_PREFAB_NAME);
            // Every call starts a fresh map, and each field then creates a new row from the
            // prefab.
            definedVariables = new Dictionary<string, Text>();

            foreach (var variable in SaveFile.variables) {
                CreateDebugVariableField(variable.Key, variable.Value);
            }

            initialized = true;
        }

        public void Start() {
            if (!initialized) InitializeContent();
        }

        /// <summary>
        /// This relies on _fieldPrefab having been loaded by InitializeContent.
        /// </summary>
        public void CreateDebugVariableField(string in_name, string in_value) {
            var field = Instantiate(_fieldPrefab, gameObject.transform, false);
            var inputField = field.GetComponentInChildren<DebugVarsInputField>();
            inputField.variableName.text = in_name;
            // A null or empty value shows a grey italic "undefined" placeholder using rich-text
            // tags.
            inputField.variableValue.text = string.IsNullOrEmpty(in_value) ? "<color=#000000AA><i>undefined</i></color>" : in_value;
            // Because this uses the indexer, a repeated name points at the newest row instead of
            // throwing.
            definedVariables[inputField.variableName.text] = inputField.variableValue;
        }
    }
}

/*
 * Builds UI hierarchies in code. Node makes a named GameObject under an optional parent, and Add
 * puts one component on such a new child. Text, Image, Button, Toggle and Field all go through
 * Add. Button and Toggle also give their object a child named after it plus " Label", holding
 * localized text.
 */
using LongStory.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Makes the game objects of a scene: each a child of the one given.</summary>
    static class Ui
    {
        /// <summary>
        /// With a null parent the object stays at the scene root. SetActive runs after parenting,
        /// so an inactive node is already in place when hidden.
        /// </summary>
        public static GameObject Node(string name, GameObject parent = null, bool active = true)
        {
            var node = new GameObject(name);
            if (parent != null)
                node.transform.SetParent(parent.transform);
            node.SetActive(active);
            return node;
        }

        /// <summary>
        /// Every call creates a fresh object, so Add&lt;Text&gt;("Title", panel) yields a new
        /// panel/Title child carrying only that Text.
        /// </summary>
        public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Node(name, parent, active).AddComponent<T>();

        public static GameObject Canvas() => new GameObject("Canvas").AddComponent<Canvas>().gameObject;

        /// <summary>A text; a localized one is translated when its scene starts.</summary>
        public static Text Text(string name, GameObject parent, string text, bool localized = false)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            if (localized)
                label.gameObject.AddComponent<ComponentTextLocalizer>().textComponentToTranslate = label;
            return label;
        }

        public static RawImage Image(string name, GameObject parent, string texture = null)
        {
            var image = Add<RawImage>(name, parent);
            // A null name leaves the image without a texture; otherwise the texture is looked up
            // in Resources by that path.
            image.texture = texture == null ? null : Resources.Load<Texture>(texture);
            return image;
        }

        /// <summary>A button with a localized label; a click calls the handlers in order.</summary>
        public static Button Button(string name, GameObject parent, string label, params UnityAction[] onClick)
        {
            var button = Add<Button>(name, parent);
            if (label != null)
                Text(name + " Label", button.gameObject, label, true);
            foreach (UnityAction handler in onClick)
                button.onClick.AddListener(handler);
            return button;
        }

        /// <summary>The gamepad action presses the button.</summary>
        public static void Trigger(Button button, string action) =>
            button.gameObject.AddComponent<LongStoryGamepadButtonTrigger>().ActionName = action;

        public static Toggle Toggle(string name, GameObject parent, string label, ToggleGroup group = null, UnityAction onTurnedOn = null)
        {
            var toggle = Add<Toggle>(name, parent);
            toggle.group = group;
            if (label != null)
                Text(name + " Label", toggle.gameObject, label, true);
            if (onTurnedOn != null)
                toggle.onValueChanged.AddListener(on => { if (on) onTurnedOn(); });
            return toggle;
        }

        public static T Field<T>(string name, GameObject parent, string text) where T : InputField
        {
            var field = Add<T>(name, parent);
            // The display text is a child created empty and unlocalized. It is assigned before the
            // value so the field's text has somewhere to show.
            field.textComponent = Text(name + " Text", field.gameObject, string.Empty);
            field.text = text;
            return field;
        }
    }
}

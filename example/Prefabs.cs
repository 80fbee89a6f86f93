/*
 * Builds the template objects that the src/ scripts load by name, and registers each with the host
 * under that name. Dialog templates get a message text and one or two buttons, each with a label
 * text beneath it. The four phone message templates come from Message and differ only in node name
 * and in whether the content is a Text or a RawImage. Registered names must match the strings the
 * scripts and the ProjectLayout asset use, as the phone message names set in Configuration do.
 */
using LongStory.Testing;
using LongStory.UI;
using LongStory.UI.Dialogues;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using static Example.Ui;

namespace Example
{
    /// <summary>The prefabs the scripts load by name.</summary>
    static class Prefabs
    {
        public static void Add()
        {
            // The alert box has one button, with its label as a separate text under that button.
            var alert = Node("AlertBox").AddComponent<AlertBox>();
            alert.message = Text("Message", alert.gameObject, string.Empty);
            alert.button1 = Button("OK", alert.gameObject, null);
            alert.button1Title = Text("OK Label", alert.button1.gameObject, string.Empty);
            Host.AddPrefab("AlertBox", alert.gameObject);

            // The option box repeats the alert layout and adds a second button with its own label.
            var option = Node("OptionBox").AddComponent<OptionBox>();
            option.message = Text("Message", option.gameObject, string.Empty);
            option.button1 = Button("OK", option.gameObject, null);
            option.button1Title = Text("OK Label", option.button1.gameObject, string.Empty);
            option.button2 = Button("Cancel", option.gameObject, null);
            option.button2Title = Text("Cancel Label", option.button2.gameObject, string.Empty);
            Host.AddPrefab("OptionBox", option.gameObject);

            var save = Node("SaveBox").AddComponent<SaveBox>();
            save.message = Text("Message", save.gameObject, string.Empty);
            // The save box holds a progress Image and a cursor Button as children.
            save.saveFillProgress = Add<Image>("Progress", save.gameObject);
            save.cursorHolder = Add<Button>("SaveCursor", save.gameObject);
            Host.AddPrefab("SaveBox", save.gameObject);

            // The template object is named Character, but it is registered as RawImagePrefab.
            Host.AddPrefab("RawImagePrefab", Node("Character").AddComponent<RawImage>().gameObject);

            // These four names must equal the ProjectLayout strings. Sent and received templates
            // differ only in the content node's name.
            Host.AddPrefab("PhoneMessageSent", Message("Sent Text", typeof(Text)));
            Host.AddPrefab("PhoneMessageReceived", Message("Received Text", typeof(Text)));
            Host.AddPrefab("PhoneImageSent", Message("Sent Photo", typeof(RawImage)));
            Host.AddPrefab("PhoneImageReceived", Message("Received Photo", typeof(RawImage)));

            var script = Node("Debug Scripts Button").AddComponent<Button>();
            Text("Script", script.gameObject, string.Empty);
            // The listener is the DebugScriptButton added to the same object, so the click calls
            // the component on the button's own object.
            script.onClick.AddListener(script.gameObject.AddComponent<DebugScriptButton>().LoadGivenScript);
            Host.AddPrefab("Debug Scripts Button", script.gameObject);

            // The var field is a clickable row: an Image, name and value texts, and a Button whose
            // click calls the row's EditGivenVariable.
            var field = Node("Debug Var Field");
            field.AddComponent<Image>();
            var variable = field.AddComponent<DebugVarsInputField>();
            variable.variableName = Text("Var Name", field, string.Empty);
            variable.variableValue = Text("Var Value", field, string.Empty);
            field.AddComponent<Button>().onClick.AddListener(variable.EditGivenVariable);
            Host.AddPrefab("Debug Var Field", field);

            Host.AddPrefab("Scroll View Spacer", Node("Spacer").AddComponent<Image>().gameObject);
        }

        /// <summary>A phone message: its content first, then the sender's picture.</summary>
        static GameObject Message(string content, System.Type kind)
        {
            // The content child, of type kind, is created before the sender image. kind is Text
            // for text messages and RawImage for photos.
            var message = Node("Message").AddComponent<PhoneMessage>();
            Node(content, message.gameObject).AddComponent(kind);
            message.senderImage = Image("Sender", message.gameObject);
            return message.gameObject;
        }
    }
}

/*
 * Builds the game scene under one canvas: background and speaker images, three dialogue displays,
 * the choice menu, the phone, the story controller, the in-game menu and the debug tool. Build
 * creates every display first and only then fills the GameController's fields with them. As a
 * result, the controller is added after each display it uses. The helpers Display and Choices
 * build the repeated parts. The toggles Choices makes are also copied onto the advance button's
 * gamepad trigger as objects to ignore when selected.
 */
using LongStory.App;
using LongStory.Flow.Menus;
using LongStory.Gamepad;
using LongStory.Interpreter;
using LongStory.Testing;
using LongStory.UI;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.UI;
using static Example.Ui;

namespace Example
{
    static class GameScene
    {
        public static void Build()
        {
            GameObject canvas = Canvas();
            RawImage background = Image("Background", canvas), backgroundFader = Image("Background Fader", canvas);
            GameObject characterHolder = Node("Background Character Holder", canvas);
            RawImage speakerBackground = Image("Speaker Background", canvas), speaker = Image("Speaker", canvas);
            RawImage speakerNameBackground = Image("Speaker Name Background", canvas);
            Text speakerName = Text("Speaker Name", canvas, string.Empty);
            // Each call makes a node named after its argument plus " Dialogue", such as "Player
            // Dialogue", holding a text named "Player Line" with its own typer.
            DialogueDisplay player = Display("Player", canvas), other = Display("Other", canvas), thought = Display("Thought", canvas);
            // The advance button gets no label and no click handler here. Its behaviour comes from
            // the AdvanceGameWithButton and gamepad trigger components added once the controller
            // exists.
            Button advance = Button("Advance", canvas, null);
            // The main choices get their own node. The phone's choice display below is added
            // straight onto the phone object instead.
            UserChoiceDisplay choices = Choices(Node("Choices", canvas).AddComponent<UserChoiceDisplay>(), "Choice");

            GameObject phoneObject = Node("Phone", canvas);
            var phone = phoneObject.AddComponent<PhoneDisplay>();
            phone.status = Text("Phone Status", phoneObject, string.Empty);
            phone.messageHolder = Node("Messages", phoneObject);
            phone.dialogueText = Text("Phone Typing", phoneObject, string.Empty);
            // The typer goes on the same object as the phone's typing text, as Display does for
            // dialogue lines.
            phone.typer = phone.dialogueText.gameObject.AddComponent<TextTyper>();
            // Send calls the phone's own handler. The advance button also gets a reference to this
            // button below.
            phone.sendButton = Button("Send", phoneObject, "Send", phone.SendMessageButton);
            phone.messageDisplaySpeed = 0.5f;
            phone.textMessageHeight = 100;
            phone.imageMessageHeight = 200;
            phone.userChoice = Choices(phoneObject.AddComponent<UserChoiceDisplay>(), "PhoneChoice");
            phone.userChoice.selectButton = Button("PhoneSelect", phoneObject, "Choose");
            // A zero scale makes the phone's select button invisible while it stays in the
            // hierarchy.
            phone.userChoice.selectButton.transform.localScale = Vector3.zero;
            // The select button's component is given both the phone's choice display and the phone
            // itself.
            var select = phone.userChoice.selectButton.gameObject.AddComponent<UserChoiceSelectButton>();
            select.userChoiceDisplay = phone.userChoice;
            select.phoneDisplay = phone;

            // Added after the displays, so that their Start runs before the story's first tag.
            var game = Node("Story", canvas).AddComponent<GameController>();
            // The story parser sits on the controller's own object.
            game.gameObject.AddComponent<XMLStoryParser>();
            game.allowClickToAdvance = true;
            game.promptDestination = 150;
            game.activeDisplayExtraY = 60;
            game.promptFontSizeStandard = 30;
            game.promptFontSizeForMoreThanThreeChoiceOptions = 24;
            game.secondsToTransitionPrompt = 0.3f;
            game.background = background;
            game.backgroundFader = backgroundFader;
            game.backgroundCharacterHolder = characterHolder;
            game.speakerBackground = speakerBackground;
            game.speaker = speaker;
            game.speakerNameBackground = speakerNameBackground;
            game.speakerName = speakerName;
            game.playerDisplay = player;
            game.otherDisplay = other;
            game.thoughtDisplay = thought;
            // The advance button is what the controller selects first.
            game.firstSelected = advance;
            game.userChoice = choices;
            game.phoneDisplay = phone;

            // The advancer needs the phone object, its send button and the controller, so all
            // three must already exist here.
            var advancer = advance.gameObject.AddComponent<AdvanceGameWithButton>();
            advancer.PhoneDisplay = phoneObject;
            advancer.PhoneSendButton = phone.sendButton;
            advancer.GameController = game;
            var advanceTrigger = advance.gameObject.AddComponent<LongStoryGamepadButtonTriggerIgnoreObject>();
            advanceTrigger.ActionName = "AdvanceStory";
            // This must follow both Choices calls, because choiceToggles is filled there. AddRange
            // copies only the entries present at this moment: five from the main menu, then five
            // from the phone.
            advanceTrigger.ignoreIfSelected.AddRange(game.userChoice.choiceToggles);
            advanceTrigger.ignoreIfSelected.AddRange(phone.userChoice.choiceToggles);

            GameObject menuObject = Node("Game Menu", canvas);
            var menu = menuObject.AddComponent<GameMenu>();
            menu.game = game;
            menu.blackScreen = Image("Black Screen", menuObject);
            menu.endDemoMessage = "The demo is over. Thank you for playing!";
            // The bookmark button serves both as the back-button target and as a button with its
            // own gamepad action.
            Button bookmark = Button("Bookmark", menuObject, "Back to the last choice", menu.GoToLastBookmark);
            menuObject.AddComponent<BackButtonActivation>().backButton = bookmark;
            Trigger(bookmark, "RewindToLastBookmark");
            // Each menu button is built, wired to its GameMenu handler and bound to a named
            // gamepad action in one line.
            Trigger(Button("Skip", menuObject, "Skip", menu.ToggleSkipConversations), "SkipConversations");
            Trigger(Button("Options", menuObject, "Options", menu.GoToOptions), "OpenOptions");
            Trigger(Button("SaveSlots", menuObject, "Save", menu.GoToSaveSlots), "OpenSaveSlots");

            GameObject toolObject = Node("Debug Tool", canvas);
            var tool = toolObject.AddComponent<DebugTool>();
            game.debugTool = tool;
            // The toggle button sits on the tool's own object, not inside the overlay panel.
            Button("DebugToggle", toolObject, "Debug", tool.ToggleDebugToolActive);
            tool.debugWarningPanel = Text("Debug Warning", toolObject, "Debug build").gameObject;
            // The warning panel starts inactive.
            tool.debugWarningPanel.SetActive(false);
            // One node is both the tool's overlay panel and the game menu's debugTool, so the two
            // fields refer to the same object.
            menu.debugTool = tool.debugOverlayPanel = Node("Debug Overlay", toolObject);
            tool.variableDebugDisplay = Text("Debug Status", tool.debugOverlayPanel, string.Empty);
            Button("ClearSaves", tool.debugOverlayPanel, "Clear saves", tool.ClearSaves);
            Button("ClearSettings", tool.debugOverlayPanel, "Clear settings", tool.ClearSettings);
            Button("DisableSaving", tool.debugOverlayPanel, "Saving on/off", tool.ToggleDisableSaving);
            Button("LoadFromStart", tool.debugOverlayPanel, "Load files from start on/off", tool.ToggleLoadStoryFromStart);
            Button("DebugSkip", tool.debugOverlayPanel, "Skip on/off", tool.ToggleSkipConversations);
            tool.variableDebugScrollView = Node("Variables", tool.debugOverlayPanel);
            // The variable list node inside the scroll view carries PopulateDebugVarFields.
            tool.variableDebugContent = Node("Variable List", tool.variableDebugScrollView);
            tool.variableDebugContent.AddComponent<PopulateDebugVarFields>();
            tool.variableDebugEditor = Node("Variable Editor", tool.debugOverlayPanel, false);
            tool.variableDebugEditorName = Text("Edit Name", tool.variableDebugEditor, string.Empty);
            tool.variableDebugEditorOldValue = Text("Edit Old Value", tool.variableDebugEditor, string.Empty);
            tool.variableDebugEditorNewValue = Field<InputField>("NewValue", tool.variableDebugEditor, string.Empty);
            // DebugAssignValue reads the variable name from the editor's name text and the new
            // value from the input field's text component.
            var assign = tool.variableDebugEditor.AddComponent<DebugAssignValue>();
            assign.variableName = tool.variableDebugEditorName;
            assign.variableValue = tool.variableDebugEditorNewValue.textComponent;
            Button("Assign", tool.variableDebugEditor, "Assign", assign.AssignGivenValue);
            Button("CloseEditor", tool.variableDebugEditor, "Close", assign.CloseEditor);
        }

        /// <summary>
        /// Builds one dialogue display from the name: for "Thought" it adds "Thought Dialogue", a
        /// child text "Thought Line", and a TextTyper on that text. The caller receives the display
        /// with its text and typer already set.
        /// </summary>
        static DialogueDisplay Display(string name, GameObject parent)
        {
            var display = Add<DialogueDisplay>(name + " Dialogue", parent);
            display.dialogueText = Text(name + " Line", display.gameObject, string.Empty);
            display.typer = display.dialogueText.gameObject.AddComponent<TextTyper>();
            return display;
        }

        /// <summary>Five choice toggles, each with its text, emoji and selection handler.</summary>
        static UserChoiceDisplay Choices(UserChoiceDisplay display, string prefix)
        {
            // The menu node is the parent of all five toggles.
            display.userChoiceMenu = Node(prefix + " Menu", display.gameObject);
            // Both arrays have five slots, one per choice index 0 to 4. The loop fills the toggles
            // and leaves the node strings empty.
            display.choiceNodes = new[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            display.choiceToggles = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Names count from one, while choiceIndex counts from zero. With prefix "Choice"
                // the toggles are Choice1 to Choice5, so Choice3 carries index 2.
                Toggle toggle = Toggle(prefix + (i + 1), display.userChoiceMenu, null);
                Text(prefix + (i + 1) + " Text", toggle.gameObject, string.Empty);
                RawImage emoji = Image(prefix + (i + 1) + " Emoji", toggle.gameObject);
                // The emoji image is handed to its own EmojiIcon component.
                emoji.gameObject.AddComponent<EmojiIcon>().emojiImage = emoji;
                var choice = toggle.gameObject.AddComponent<UserChoiceSelect>();
                choice.userChoiceDisplay = display;
                choice.choiceIndex = i;
                // The array is filled in index order. Build later copies it for the advance
                // trigger, so it must be complete by then.
                display.choiceToggles[i] = toggle.gameObject;
            }
            return display;
        }
    }
}

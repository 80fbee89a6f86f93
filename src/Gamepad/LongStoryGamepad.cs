/*
 * Persistent gamepad setup built on InControl. On enable it creates a static set of named player
 * actions and plugs Submit, Cancel and Move into the InControlInputModule, so UI navigation runs
 * through them. On disable it destroys that set. Other scripts read the set through the static
 * Actions property. Device attach and detach events are logged, and every subscription made in
 * OnEnable is removed in OnDisable.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LongStory.Gamepad
{
    [RequireComponent(typeof(InControlInputModule))]
    public class LongStoryGamepad : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by every reader. A new set replaces it each time OnEnable runs and
        /// OnDisable destroys it, so it is only usable while this component is enabled.
        /// </summary>
        public static InputModuleActions Actions { get; private set; }
        /// <summary>
        /// The enum names double as action names through ToString; None has no matching action in
        /// InputModuleActions.
        /// </summary>
        public enum LongStoryAction
        {
            None,
            Up,
            Down,
            Left,
            Right,
            Submit,
            Cancel,
            SaveGame,
            LoadGame,
            DeleteGame,
            OpenOptions,
            OpenSaveSlots,
            AdvanceStory,
            SkipConversations,
            RewindToLastBookmark,
            OpenEpisodesTab,
            OpenSpecialsTab
        }
        /// <summary>
        /// Each action is named after its LongStoryAction value; for example,
        /// LongStoryAction.Submit gives an action named "Submit".
        /// </summary>
        public class InputModuleActions : PlayerActionSet
        {
            public PlayerAction Submit;
            public PlayerAction Cancel;
            public PlayerAction Left;
            public PlayerAction Right;
            public PlayerAction Up;
            public PlayerAction Down;
            public PlayerTwoAxisAction Move;
            public PlayerAction SaveGame;
            public PlayerAction LoadGame;
            public PlayerAction DeleteGame;
            public PlayerAction AdvanceStory;
            public PlayerAction SkipConversations;
            public PlayerAction RewindToLastBookmark;
            public PlayerAction OpenEpisodesTab;
            public PlayerAction OpenSpecialsTab;
            public PlayerAction OpenOptions;
            public PlayerAction OpenSaveSlots;

            public InputModuleActions()
            {
                Submit = CreatePlayerAction(LongStoryAction.Submit.ToString());
                Cancel = CreatePlayerAction(LongStoryAction.Cancel.ToString());
                Left = CreatePlayerAction(LongStoryAction.Left.ToString());
                Right = CreatePlayerAction(LongStoryAction.Right.ToString());
                Up = CreatePlayerAction(LongStoryAction.Up.ToString());
                Down = CreatePlayerAction(LongStoryAction.Down.ToString());
                // Combines the four directions into one two-axis action: Left and Right give
                // negative and positive X, Down and Up give negative and positive Y. It has to
                // come after those four are created.
                Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
                SaveGame = CreatePlayerAction(LongStoryAction.SaveGame.ToString());
                LoadGame = CreatePlayerAction(LongStoryAction.LoadGame.ToString());
                DeleteGame = CreatePlayerAction(LongStoryAction.DeleteGame.ToString());
                AdvanceStory = CreatePlayerAction(LongStoryAction.AdvanceStory.ToString());
                SkipConversations = CreatePlayerAction(LongStoryAction.SkipConversations.ToString());
                RewindToLastBookmark = CreatePlayerAction(LongStoryAction.RewindToLastBookmark.ToString());
                OpenEpisodesTab = CreatePlayerAction(LongStoryAction.OpenEpisodesTab.ToString());
                OpenSpecialsTab = CreatePlayerAction(LongStoryAction.OpenSpecialsTab.ToString());
                OpenOptions = CreatePlayerAction(LongStoryAction.OpenOptions.ToString());
                OpenSaveSlots = CreatePlayerAction(LongStoryAction.OpenSaveSlots.ToString());
            }
        }

        GameObject _lastSelected;

        void Awake()
        {
            // Kept across scene loads, so the actions and the module wiring survive every
            // LoadScene.
            DontDestroyOnLoad(gameObject);

            _lastSelected = EventSystem.current.currentSelectedGameObject;
        }

        void OnEnable()
        {
            // Created before the module is configured, because the module is handed references to
            // these actions.
            CreateActions();

            InControlInputModule inControlInputModule = GetComponent<InControlInputModule>();
            // RequireComponent adds the module, so this normally succeeds; the check only skips
            // the wiring if the module is missing.
            if (inControlInputModule != null)
            {
                inControlInputModule.SubmitAction = Actions.Submit;
                inControlInputModule.CancelAction = Actions.Cancel;
                inControlInputModule.MoveAction = Actions.Move;
            }

            InputManager.OnActiveDeviceChanged += OnActiveDeviceChangeHandler;
            InputManager.OnDeviceDetached += OnDeviceDetachedHandler;
            InputManager.OnDeviceAttached += OnDeviceAttachedHandler;
        }

        void OnDisable()
        {
            DestroyActions();

            InputManager.OnActiveDeviceChanged -= OnActiveDeviceChangeHandler;
            InputManager.OnDeviceDetached -= OnDeviceDetachedHandler;
            InputManager.OnDeviceAttached -= OnDeviceAttachedHandler;
        }

        void OnActiveDeviceChangeHandler(InputDevice device)
        {
        }

        void OnDeviceDetachedHandler(InputDevice device)
        {
            Debug.Log("Detached device: " + device.Name);
        }

        void OnDeviceAttachedHandler(InputDevice device)
        {
            Debug.Log("Attached device: " + device.Name);
        }

        void CreateActions()
        {
            Actions = new InputModuleActions();
        }

        void DestroyActions()
        {
            // Destroying the InControl set releases its actions, but Actions keeps pointing at the
            // destroyed set until the next OnEnable.
            Actions.Destroy();
        }
    }
}

// Stand-in for the InControl gamepad library: player actions pressed by the host for one frame, the
// input module that submits on the selected object, and a device whose vibration is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    public class PlayerAction
    {
        public string Name { get; }
        internal PlayerAction(string name) => Name = name;

        /// <summary>True during the frame the host pressed it.</summary>
        public bool WasPressed => InputManager.pressed.Contains(Name);
    }

    public class PlayerTwoAxisAction
    {
        internal PlayerTwoAxisAction() { }
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> _actions = new List<PlayerAction>();

        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name);
            _actions.Add(action);
            return action;
        }

        /// <summary>
        /// The four actions are ignored and the two-axis action holds no value in this stub,
        /// whereas InControl combines them into X and Y readings.
        /// </summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) =>
            new PlayerTwoAxisAction();

        public PlayerAction GetPlayerActionByName(string name) => _actions.Find(action => action.Name == name);

        public void Destroy() => _actions.Clear();
    }

    public class InputDevice
    {
        public string Name { get; }
        /// <summary>Host side: every intensity set, 0 for each stop.</summary>
        public readonly List<float> vibrations = new List<float>();
        internal InputDevice(string name) => Name = name;

        public void Vibrate(float intensity)
        {
            vibrations.Add(intensity);
            Debug.Log("[host] " + Name + " vibrates at " + intensity);
        }

        public void StopVibration()
        {
            vibrations.Add(0);
            Debug.Log("[host] " + Name + " stops vibrating");
        }
    }

    public static class InputManager
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static InputDevice ActiveDevice { get; private set; } = new InputDevice("Gamepad");

        public static event Action<InputDevice> OnActiveDeviceChanged;
        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        internal static void Reset()
        {
            pressed.Clear();
            ActiveDevice = new InputDevice("Gamepad");
            OnActiveDeviceChanged = OnDeviceAttached = OnDeviceDetached = null;
        }
    }

    public class InControlInputModule : MonoBehaviour
    {
        public PlayerAction SubmitAction { get; set; }
        public PlayerAction CancelAction { get; set; }
        public PlayerTwoAxisAction MoveAction { get; set; }

        /// <summary>
        /// Only submit is sent here; the cancel and move actions go unused, while InControl's
        /// module also sends cancel and moves the selection.
        /// </summary>
        void Update()
        {
            EventSystem system = EventSystem.current;
            if (SubmitAction != null && SubmitAction.WasPressed && system != null && system.currentSelectedGameObject != null)
                EventSystem.Send<ISubmitHandler>(system.currentSelectedGameObject, handler => handler.OnSubmit(new BaseEventData(system)));
        }
    }
}

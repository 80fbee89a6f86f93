// Stand-in for Unity's event system (UnityEngine.EventSystems): the current selection with its select
// and deselect handlers, and pointer click and submit sent to every handler on the target object.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    /// <summary>
    /// Only the selection and deselection handlers are sent by code here; the click and submit
    /// interfaces declare a method but this stub dispatches neither.
    /// </summary>
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is ignored and no data is kept. Unity's BaseEventData stores
        /// it for currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// This event data has no position, button or press fields, unlike Unity's
        /// PointerEventData.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        GameObject _selected;

        public GameObject currentSelectedGameObject => _selected;

        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            if (selected != _selected)
            {
                var data = new BaseEventData(this);
                Send<IDeselectHandler>(_selected, handler => handler.OnDeselect(data));
                _selected = selected;
                Send<ISelectHandler>(_selected, handler => handler.OnSelect(data));
            }
            alreadySelecting = false;
        }

        void OnEnable()
        {
            if (current == null)
                current = this;
        }

        void OnDisable()
        {
            // Only one system is tracked. Disabling the current one leaves current null even when
            // another EventSystem is enabled, whereas Unity falls back to the next enabled system.
            if (current == this)
                current = null;
        }

        /// <summary>Calls the handler on every active and enabled component of the target that has it.</summary>
        internal static bool Send<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            bool handled = false;
            if (target == null)
                return false;
            foreach (Component component in target.components.ToArray())
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    handled = true;
                    Engine.Guard(() => call(handler));
                }
            return handled;
        }
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        /// <summary>
        /// These bodies are empty, unlike Unity's EventTrigger, which runs the matching entries of
        /// its triggers list. Nothing happens unless a subclass overrides them.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
    }
}

/*
 * Moves a target object onto this element's world position whenever the EventSystem selects this
 * element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LongStory.UI
{
	public class MoveObjectToThisPositionOnSelect : MonoBehaviour, ISelectHandler
	{
		[Tooltip("The object to be moved to this position when selected.")]
		public GameObject objectToMove;

        public void OnSelect(BaseEventData in_eventData)
        {
            objectToMove.transform.position = transform.position;
        }
    }
}

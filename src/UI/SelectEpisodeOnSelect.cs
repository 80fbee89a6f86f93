/*
 * Fires the button's click handlers whenever it becomes selected, so moving focus onto it
 * activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LongStory.UI
{
	public class SelectEpisodeOnSelect : MonoBehaviour,ISelectHandler
	{
		public void OnSelect(BaseEventData eventData)
		{
			GetComponent<Button>().onClick.Invoke();
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class SwapTabs : MonoBehaviour
	{
		#region properties

		[Header("UI Child References")]
		[Tooltip("Tabs to switch between.")]
		public Button[] tabButtons;
		[Tooltip("Menus associated with the tabs.")]
		public GameObject[] tabMenus;

		/// <summary>
		/// Defaults to tab 0 if no menu is active at Start.
		/// </summary>
		private int _currentTab;

		#endregion

		#region initialization
		public void Start()
		{
			for (int i = 0; i < tabMenus.Length; i++)
			{
				if (tabMenus[i].activeInHierarchy)
				{
					_currentTab = i;
					break;
				}
			}
		}
		#endregion

		#region behaviors
		/// <summary>
		/// Selects the tab that was submitted.
		/// </summary>
		/// <param name="in_tabIndex">the tab being selected.</param>
		public void SelectTab(int in_tabIndex)
		{
			// so it is not obscured by the glow cursor
			tabButtons[in_tabIndex].GetComponent<RectTransform>().SetSiblingIndex(tabButtons.Length - 1);
			// Only the previously tracked menu is hidden, so menus must not be activated
			// elsewhere.
			tabMenus[_currentTab].SetActive(false);
			tabMenus[in_tabIndex].SetActive(true);
			_currentTab = in_tabIndex;
		}
		#endregion
	}
}

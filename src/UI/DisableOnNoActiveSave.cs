using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class DisableOnNoActiveSave : MonoBehaviour
	{
        private Button _thisButton;

        // Use this for initialization
        private void Awake()
		{
            _thisButton = GetComponent<Button>();
		}

        // Update is called once per frame
        private void Update()
        {
            // This is polled every frame, so the button follows slot changes and new saves without
            // any event.
            _thisButton.interactable = Serialization.SaveFile.SaveExistsForSlot(App.Settings.SaveSlot);
        }
    }
}

/*
 * Keeps a back button's interactable state in step with whether a bookmark save exists and whether
 * conversations are being skipped. The bookmark flag is read once on enable and then updated by a
 * save-file event. Update applies it at most once per tap interval.
 */
using UnityEngine;
using UnityEngine.UI;
using LongStory.Serialization;
using LongStory.App;

namespace LongStory.Utils
{
    public class BackButtonActivation : MonoBehaviour
    {

        [Tooltip ("The button to enable or disable.")]
        public Button backButton;

        private bool _bookmarkIsAvailable;
        private float _timeSinceLastUpdate;
        private void OnEnable()
        {
            _bookmarkIsAvailable = SaveFile.SaveExistsForBookmark ();
            // Subscribing here and unsubscribing in OnDisable are paired, so a disabled component
            // gets no further bookmark events.
            SaveFile.BookmarkExistanceEvent += UpdateBookmarkAvailable;
        }

        private void OnDisable()
        {
            SaveFile.BookmarkExistanceEvent -= UpdateBookmarkAvailable;
        }

        private void UpdateBookmarkAvailable ( bool in_isAvailable)
        {
            _bookmarkIsAvailable = in_isAvailable;
        }

        private void Update()
        {
            // The button's state is refreshed only once more than secondsBetweenTapsClicks has
            // passed since the last refresh.
            if ( (Time.time - _timeSinceLastUpdate) > ApplicationManager.instance.timing.secondsBetweenTapsClicks)
            {
                backButton.interactable = _bookmarkIsAvailable && Settings.SkipConversations == false;
                _timeSinceLastUpdate = Time.time;
            }
            
        }
    }
}

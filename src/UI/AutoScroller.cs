/*
 * This scrolls a view such as credits. Start sets the starting position, and a coroutine then
 * moves the vertical position by a fixed step each frame until it reaches the final position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI {

    public class AutoScroller : MonoBehaviour {

        [Tooltip("The view to scroll.")]
        public ScrollRect creditScrollRect;
        [Tooltip("How far down the scroll rect to begin the process.")]
        [Range(0f, 1f)]
        public float startScrollPosition;
        [Tooltip("How far down the scroll rect to end the process.")]
        [Range(0f, 1f)]
        public float finalScrollPosition;
        [Tooltip("Target framerate.")]
        public float framesPerSecond;
        [Tooltip("How many seconds to spend scrolling the view.")]
        public float scrollTime;

        private void Start() {
            creditScrollRect.verticalNormalizedPosition = startScrollPosition;
            StartCoroutine(Scroll());
        }

        private IEnumerator Scroll() {
            // The step is the distance divided by the planned frame count. For example, a start of
            // 1, a final of 0, 30 fps and 10 s gives -1/300 per frame. The real duration depends
            // on the actual frame rate.
            float _step = (finalScrollPosition - startScrollPosition)/(framesPerSecond * scrollTime);
            // The loop only runs while the position is above the target, so the final position
            // must be below the start. Otherwise it stops at once.
            while (creditScrollRect.verticalNormalizedPosition > finalScrollPosition) {
                creditScrollRect.verticalNormalizedPosition += _step;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}

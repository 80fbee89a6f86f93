/*
 * Sets the window to the resolution configured for the chosen aspect ratio, in windowed mode. It
 * does this only on the first Start in the session; the static flag makes later instances skip it.
 */
using UnityEngine;

namespace LongStory.UI
{
    /// <summary>
    /// Launches the game in a specific window size.
    /// </summary>
    public class WindowSizeManager : MonoBehaviour
    {
        public enum AspectRatio
        {
            _16By9,
            _4By3
        };
        #region properties

        [Tooltip("The aspect ratio to launch in.")]
        public AspectRatio aspectRatio = AspectRatio._16By9;
        [Tooltip("The resolution for 16:9 aspect ratios.")]
        public Vector2 resolutionFor16By9;
        [Tooltip("The resolution for 4:3 aspect ratios.")]
        public Vector2 resolutionFor4By3;

        /// <summary>
        /// The flag is static, so every instance shares it and it stays set across scene loads.
        /// Only the first instance to start resizes the window.
        /// </summary>
        private static bool _initialized;

        #endregion

        #region initialization
        private void Start()
        {
            SetWindowSize();
        }
        #endregion

        #region behaviors
        private void SetWindowSize()
        {
            // don't continue resetting
            if (!_initialized)
            {
                _initialized = true;
                switch (aspectRatio)
                {
                    case AspectRatio._4By3:
                        // Vector2 components are truncated to int, so 1280.9 becomes 1280. The
                        // false argument requests windowed rather than full-screen mode.
                        Screen.SetResolution((int)(resolutionFor4By3.x), (int)(resolutionFor4By3.y), false);
                        break;
                    case AspectRatio._16By9:
                        Screen.SetResolution((int)(resolutionFor16By9.x), (int)(resolutionFor16By9.y), false);
                        break;
                }
            }
        }
        #endregion
    }
}

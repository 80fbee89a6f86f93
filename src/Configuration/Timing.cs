/*
 * Holds designer-set durations in a ScriptableObject asset made from the Create Asset menu. Other
 * code reads it through ApplicationManager.instance.timing; DemoTimer, for one, uses
 * secondsBetweenDemoTimerTicks as its polling delay.
 */
using UnityEngine;

namespace LongStory.Configuration
{
    [CreateAssetMenu(fileName="Timing",
                     menuName="Bloom VN Configuration/Timing")]
    public class Timing : ScriptableObject
    {
        [Header("User Experience")]
        [Tooltip("How long to wait before a new click or tap will be acknowledged.")]
        public float secondsBetweenTapsClicks;
        [Tooltip("How long to take showing phone mode activating or deactivating.")]
        public float secondsToTransitionPhoneMode;
        [Tooltip("How long to take animating items within phone mode.")]
        public float secondsToScaleUI;
        [Tooltip("How long to take animating phone messages.")]
        public float secondsToTransitionOnPhoneMessage;
        [Tooltip("How long to take animating characters as they appear or disappear.")]
        public float secondsToTransitionBackgroundCharacters;
        [Tooltip("How long to take fading selection states when using gamepad on console.")]
        public float secondsToTransitionChoiceSelectionsOnConsole;
        [Tooltip("How long to pause between nodes when automatically advancing the story.")]
        public float secondsToDelayAdvanceOnSkipMode;
        [Tooltip("An extra waiting period for animations and transitions to assure completion before beginning new, dependant animations or transitions.")]
        public float timingFudgeFactor;

        [Tooltip("How long a demo run lasts.")]
        public int minutesPerDemoPlay;
        [Tooltip("How many seconds to count before checking if the demo has completed.  This should be a sensible factor of MinutesPerDemoPlay.")]
        public float secondsBetweenDemoTimerTicks;
    }
}

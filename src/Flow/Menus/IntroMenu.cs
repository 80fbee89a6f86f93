/*
 * Sets up the intro scene. Awake sets the first selectable, then Start makes the Android back
 * button quit and plays the "theme" audio.
 */
using UnityEngine;

using LongStory.App;
using LongStory.Audio;
using LongStory.Localization;

namespace LongStory.Flow.Menus
{
    public class IntroMenu : NavigationBase
    {
        void Awake()
        {
            SetFirstSelectable();
        }

        void Start()
        {
            androidBackButtonCallback = QuitApplication;

            AudioManager.instance.PlayAudio("theme");
        }
    }
}

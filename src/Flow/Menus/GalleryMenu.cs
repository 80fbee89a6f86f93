/*
 * Sets the Android back button to go to the main menu, and does nothing more.
 */
using LongStory.Audio;

namespace LongStory.Flow.Menus
{
    public class GalleryMenu : SceneBase
    {
        public void Start()
        {
            androidBackButtonCallback = GoToMainMenu;
        }
    }
}

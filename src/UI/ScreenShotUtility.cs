/*
 * Saves a PNG of the screen to the user's desktop. The file name is the product name with spaces
 * removed, then "ScreenShot_", then a running number that starts at 1.
 */
using System;
using LongStory.App;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LongStory.UI
{
    public class ScreenShotUtility
    {
        private static int _currentScreenShotIndex = 1;
        public static void CaptureScreenAndSaveToDesktop()
        {
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "/" + Application.productName.Replace(" ", string.Empty) + "ScreenShot_" + _currentScreenShotIndex + ".png";
            ScreenCapture.CaptureScreenshot(filename);
            // The number goes up only after the tap delay, so a second capture within that window
            // reuses the same file name.
            LeanTween.delayedCall(ApplicationManager.instance.timing.secondsBetweenTapsClicks, () =>
            {
                _currentScreenShotIndex++;
            });
        }
    }
}

/*
 * Holds launch until Android's write-external-storage permission is held. Start hides all four UI
 * objects, then either hands off at once through PassControlToLauncher or shows the prompt button.
 * AskForWritePermission requests the permission with PermissionRequestedCallback as the callback.
 * On a grant the callback hands off to GoToLaunch. On a denial it only swaps in the denied text,
 * quit and settings objects when Android reports that it will no longer show its dialog.
 */
using UnityEngine;

using LongStory.App;
using LongStory.Utils;

namespace LongStory.Flow
{
    public class AndroidPermissionsRequester : NavigationBase
    {
        [Header("UI References")]
        [Tooltip("A button that expresses why the requested permissions are needed.")]
        public GameObject promptButton;
        [Tooltip("Text that displays if the player denies the requested permissions.")]
        public GameObject deniedText;
        [Tooltip("Allows player to quit if they refuse to grant requested permissions.")]
        public GameObject quitButton;
        [Tooltip("Allows player to manually grant requested permissions.")]
        public GameObject settingsButton;

        void Start()
        {
            // Hiding everything first gives the scene a known state, whatever active flags the
            // objects were saved with.
            promptButton.SetActive(false);
            deniedText.SetActive(false);
            quitButton.SetActive(false);
            settingsButton.SetActive(false);

            if(DeadMosquito.AndroidGoodies.AGPermissions.IsPermissionGranted(DeadMosquito.AndroidGoodies.AGPermissions.WRITE_EXTERNAL_STORAGE))
            {
                PassControlToLauncher();
                Debug.Log("Already granted permission.");
            }
            else
            {
                Debug.Log("Requesting Android run-time permissions.");
                promptButton.SetActive(true);
            }
        }

        public void AskForWritePermission()
        {
            string[] permissions = {DeadMosquito.AndroidGoodies.AGPermissions.WRITE_EXTERNAL_STORAGE};
            DeadMosquito.AndroidGoodies.AGPermissions.RequestPermissions(permissions, PermissionRequestedCallback);

        }

        public void PermissionRequestedCallback(DeadMosquito.AndroidGoodies.AGPermissions.PermissionRequestResult[] in_results)
        {
            // Every result is logged, but only the write-storage entry changes the UI.
            foreach(DeadMosquito.AndroidGoodies.AGPermissions.PermissionRequestResult result in in_results)
            {
                Debug.Log
                (
                    "Permission request returned. Player "
                    + ((result.Status == DeadMosquito.AndroidGoodies.AGPermissions.PermissionStatus.Granted) ? "granted" : "did not grant")
                    + result.Permission
                    + ((result.ShouldShowRequestPermissionRationale == true) ? "." : "and selected \"Don't ask again\".")
                );

                if(result.Permission == DeadMosquito.AndroidGoodies.AGPermissions.WRITE_EXTERNAL_STORAGE)
                {
                    if(result.Status == DeadMosquito.AndroidGoodies.AGPermissions.PermissionStatus.Granted)
                    {
                        PassControlToLauncher();
                    }
                    else if(result.ShouldShowRequestPermissionRationale == false)
                    {
                        promptButton.SetActive(false);
                        deniedText.SetActive(true);
                        quitButton.SetActive(true);
                        settingsButton.SetActive(true);
                    }
                }
            }
        }

        void PassControlToLauncher()
        {
            promptButton.SetActive(false);
            deniedText.SetActive(false);
            GoToLaunch();
        }
    }
}

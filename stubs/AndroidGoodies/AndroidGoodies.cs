// Stand-in for the AndroidGoodies plug-in (DeadMosquito.AndroidGoodies): runtime permissions answered
// as the host set them, and the settings screen and package name of the device.
using System;
using UnityEngine;

namespace DeadMosquito.AndroidGoodies
{
    public static class AGPermissions
    {
        public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

        public enum PermissionStatus { Granted, Denied }

        /// <summary>Host side: how the player answers. Granted means granted before the game asks.</summary>
        public enum HostAnswer { Granted, GrantWhenAsked, DenyWhenAsked, RefuseForGood }

        public static HostAnswer answer = HostAnswer.GrantWhenAsked;

        public class PermissionRequestResult
        {
            public string Permission { get; internal set; }
            public PermissionStatus Status { get; internal set; }
            public bool ShouldShowRequestPermissionRationale { get; internal set; }
        }

        public static bool IsPermissionGranted(string permission) => answer == HostAnswer.Granted;

        /// <summary>The answer comes back on a later frame, as the system dialog's would.</summary>
        public static void RequestPermissions(string[] permissions, Action<PermissionRequestResult[]> onRequestPermissionsResults)
        {
            var results = Array.ConvertAll(permissions, permission => new PermissionRequestResult
            {
                Permission = permission,
                Status = answer == HostAnswer.Granted || answer == HostAnswer.GrantWhenAsked ? PermissionStatus.Granted : PermissionStatus.Denied,
                ShouldShowRequestPermissionRationale = answer == HostAnswer.DenyWhenAsked,
            });
            if (answer == HostAnswer.GrantWhenAsked)
                answer = HostAnswer.Granted;
            Engine.Post(0, () => onRequestPermissionsResults(results));
        }
    }

    public static class AGSettings
    {
        public static void OpenApplicationDetailsSettings(string package) => Debug.Log("[host] settings opened for " + package);
    }

    public static class AGDeviceInfo
    {
        public static string GetApplicationPackage() => "com.example." + Application.productName.Replace(" ", string.Empty).ToLowerInvariant();
    }
}

/*
 * Classifies Application.platform into console, mobile and desktop groups and into the
 * SupportedPlatforms enum. Each method is a switch that defaults to false or None, so a platform
 * that is not listed belongs to no group.
 */
using UnityEngine;
using LongStory.Constants;

namespace LongStory.Utils
{
    public static class RuntimePlatformHelper
    {
        public static bool IsConsole()
        {
            bool returnValue = false;
            // Only these five platform values count as consoles. ShowPhone uses this check to
            // decide whether to run controller vibration.
            switch ( Application.platform )
            {
                case RuntimePlatform.PSP2:
                case RuntimePlatform.PS4:
                case RuntimePlatform.XboxOne:
                case RuntimePlatform.WiiU:
                case RuntimePlatform.Switch:
                    returnValue = true;
                    break;
            }

            return returnValue;
        }

        public static bool IsMobile()
        {
            bool returnValue = false;

            // tvOS is grouped with mobile here.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.TizenPlayer:
                case RuntimePlatform.PSM:
                case RuntimePlatform.tvOS:
                    returnValue = true;
                    break;
            }

            return returnValue;
        }

        public static bool IsDesktop()
        {
            bool returnValue = false;

            // The editors count as desktop, so play mode in the editor behaves like a desktop
            // build. Linux values are not listed and give false.
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    returnValue = true;
                    break;
            }

            return returnValue;
        }

        public static SupportedPlatforms GetCurrentPlatform()
        {
            SupportedPlatforms returnValue = SupportedPlatforms.None;

            // Editor and player values share a result. Any platform other than these, including
            // the consoles other than Switch, returns None.
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    returnValue = SupportedPlatforms.OSX;
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    returnValue = SupportedPlatforms.Windows;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    returnValue = SupportedPlatforms.iOS;
                    break;
                case RuntimePlatform.Android:
                    returnValue = SupportedPlatforms.Android;
                    break;
                case RuntimePlatform.Switch:
                    returnValue = SupportedPlatforms.Switch;
                    break;
                default:
                    break;
            }

            return returnValue;
        }
    }
}

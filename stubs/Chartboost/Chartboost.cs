// Stand-in for the Chartboost ad SDK (ChartboostSDK). A rewarded video "plays" for a moment of game
// time and then reports completion and dismissal; when the host has the ad network unreachable the
// SDK is never initialized and loading an ad fails.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        readonly string _name;
        CBLocation(string name) => _name = name;
        public static readonly CBLocation Default = new CBLocation("Default");
        public override string ToString() => _name;
    }

    public enum CBImpressionError { Internal, InternetUnavailable, NoAdFound, NetworkFailure }

    public class Chartboost : MonoBehaviour
    {
        /// <summary>Host side: whether the ad network answers.</summary>
        public static bool networkReachable = true;
        /// <summary>Host side: how long a rewarded video plays, in game seconds.</summary>
        public static float videoSeconds = 2f;
        const int REWARD = 1;

        static Chartboost _instance;
        static bool _cached;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;

        void Awake() => _instance = this;

        public static bool isInitialized() => _instance != null && networkReachable;

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (isInitialized())
            {
                _cached = true;
                Engine.Post(0, () => didCacheRewardedVideo?.Invoke(location));
            }
            else
                Engine.Post(0, () => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.InternetUnavailable));
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!isInitialized() || !_cached)
            {
                Engine.Post(0, () => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound));
                return;
            }
            Debug.Log("[host] rewarded video playing");
            Engine.Post(videoSeconds, () =>
            {
                Debug.Log("[host] rewarded video watched to the end");
                didCompleteRewardedVideo?.Invoke(location, REWARD);
                didDismissRewardedVideo?.Invoke(location);
                cacheRewardedVideo(location);
            });
        }

        internal static void Reset()
        {
            networkReachable = true;
            _instance = null;
            _cached = false;
            didFailToLoadRewardedVideo = null;
            didDismissRewardedVideo = null;
            didCompleteRewardedVideo = null;
            didCacheRewardedVideo = null;
        }
    }
}

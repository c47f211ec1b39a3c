// Ads service stand-in (a plain stand-in, no ad network): caching makes an ad ready at a location,
// "has" says so, showing uses it up and logs a line; a rewarded video raises didDisplay,
// didComplete and didClose as a video watched to the end would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public static class Chartboost
    {
        static readonly HashSet<string> ready = new HashSet<string>();
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;

        /// <summary>Forgets every cached ad: a fresh process.</summary>
        public static void Reset() => ready.Clear();

        public static void cacheRewardedVideo(CBLocation location) => ready.Add("rewarded video at " + location);
        public static bool hasRewardedVideo(CBLocation location) => ready.Contains("rewarded video at " + location);
        public static void cacheInterstitial(CBLocation location) => ready.Add("interstitial at " + location);
        public static bool hasInterstitial(CBLocation location) => ready.Contains("interstitial at " + location);

        public static void showInterstitial(CBLocation location) => Show("interstitial at " + location);

        public static void showRewardedVideo(CBLocation location)
        {
            if (!Show("rewarded video at " + location)) return;
            didDisplayRewardedVideo?.Invoke(location);
            didCompleteRewardedVideo?.Invoke(location, 1);
            didCloseRewardedVideo?.Invoke(location);
        }

        static bool Show(string ad)
        {
            if (!ready.Remove(ad)) return false;
            Debug.Log("Ad: " + ad);
            return true;
        }
    }
}

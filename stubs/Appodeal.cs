// Stand-in for the Appodeal ads add-on: no ad service can be had, so every call prints one
// "ads: ..." line and answers at once through whichever listeners were set. A rewarded video loads
// when it is cached, or on its own when auto-cache is on, and only a loaded one is shown.
using System;
using System.Globalization;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool precache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
        void onBannerExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int REWARDED_VIDEO = 8;

        private const int AnyBanner = BANNER | BANNER_BOTTOM;

        // Reward handed to onRewardedVideoFinished; ADS_REWARD_AMOUNT when it holds a number, else 1.
        public static double rewardAmount = ReadRewardAmount();

        private static IBannerAdListener bannerListener;
        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedListener;
        private static bool rewardedAutoCache;
        private static bool rewardedLoaded;

        // Silent on purpose: the game disables some twenty networks in a row.
        public static void disableNetwork(string network)
        {
        }

        public static void disableLocationPermissionCheck()
        {
            Console.WriteLine("ads: disableLocationPermissionCheck");
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
            Console.WriteLine("ads: disableWriteExternalStoragePermissionCheck");
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
            Console.WriteLine("ads: setBannerCallbacks " + ListenerName(listener));
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
            Console.WriteLine("ads: setInterstitialCallbacks " + ListenerName(listener));
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
            Console.WriteLine("ads: setRewardedVideoCallbacks " + ListenerName(listener));
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            Console.WriteLine("ads: setAutoCache " + TypeNames(adTypes) + " autoCache=" + autoCache);
            if ((adTypes & REWARDED_VIDEO) != 0)
                rewardedAutoCache = autoCache;
        }

        // The answers below do not depend on consent.
        public static void initialize(string appKey, int adTypes, bool consent)
        {
            Console.WriteLine("ads: initialize " + TypeNames(adTypes) + " consent=" + consent);
            if ((adTypes & REWARDED_VIDEO) != 0 && rewardedAutoCache)
                cache(REWARDED_VIDEO);
        }

        public static void cache(int adTypes)
        {
            Console.WriteLine("ads: cache " + TypeNames(adTypes));
            if ((adTypes & INTERSTITIAL) != 0 && interstitialListener != null)
                interstitialListener.onInterstitialLoaded(false);
            if ((adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null)
            {
                rewardedLoaded = true;
                rewardedListener.onRewardedVideoLoaded(false);
            }
        }

        // True when the types include one this stand-in can show now.
        public static bool show(int adTypes)
        {
            Console.WriteLine("ads: show " + TypeNames(adTypes));
            if ((adTypes & AnyBanner) != 0 && bannerListener != null)
                bannerListener.onBannerShown();
            if ((adTypes & INTERSTITIAL) != 0 && interstitialListener != null)
            {
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }
            bool rewarded = (adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null && rewardedLoaded;
            if (rewarded)
            {
                rewardedLoaded = false;
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(rewardAmount, "skips");
                rewardedListener.onRewardedVideoClosed(true);
                if (rewardedAutoCache)
                    cache(REWARDED_VIDEO);
            }
            return (adTypes & (AnyBanner | INTERSTITIAL)) != 0 || rewarded;
        }

        public static void hide(int adTypes)
        {
            Console.WriteLine("ads: hide " + TypeNames(adTypes));
        }

        private static string TypeNames(int adTypes)
        {
            var names = new[] { "BANNER", "BANNER_BOTTOM", "INTERSTITIAL", "REWARDED_VIDEO" };
            var flags = new[] { BANNER, BANNER_BOTTOM, INTERSTITIAL, REWARDED_VIDEO };
            string text = "";
            for (var i = 0; i < flags.Length; i++)
            {
                if ((adTypes & flags[i]) != 0)
                    text += (text.Length > 0 ? "|" : "") + names[i];
            }
            int rest = adTypes & ~(AnyBanner | INTERSTITIAL | REWARDED_VIDEO);
            if (rest != 0 || text.Length == 0)
                text += (text.Length > 0 ? "|" : "") + rest.ToString(CultureInfo.InvariantCulture);
            return text;
        }

        private static string ListenerName(object listener)
        {
            return listener == null ? "null" : listener.GetType().Name;
        }

        private static double ReadRewardAmount()
        {
            string text = Environment.GetEnvironmentVariable("ADS_REWARD_AMOUNT");
            double amount;
            if (text != null
                && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out amount)
                && double.IsFinite(amount))
                return amount;
            return 1;
        }
    }
}

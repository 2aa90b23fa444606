// Stand-in for the Tapsell ad SDK: test mode, no network, no real ads. Requests answer on a later
// frame (video ads and native banners are always filled with a test ad, standard banners never are);
// a shown ad ends on a later frame as completed and rewarded and then calls the reward listener that
// is set at that time.
using System;
using UnityEngine;

namespace TapsellSDK
{
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    public class TapsellError
    {
        public string error;
        public string zoneId;
    }

    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        public bool completed;
        public bool rewarded;
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_LOCKED_PORTRAIT = 1;
        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }

    public static class BannerType
    {
        public const int BANNER_320x50 = 1;
    }

    public static class Gravity
    {
        public const int BOTTOM = 2;
        public const int CENTER = 5;
    }

    public class TapsellNativeBannerAd
    {
        public string adId;

        public string getTitle()
        {
            return "Test ad";
        }

        public string getDescription()
        {
            return "Test ad description";
        }

        public string getCallToAction()
        {
            return "Open";
        }

        /// <summary>
        /// Gives a blank texture of fixed size, not the ad's downloaded image.
        /// </summary>
        public Texture2D getIcon()
        {
            return new Texture2D(64, 64);
        }

        public Texture2D getLandscapeBannerImage()
        {
            return new Texture2D(640, 360);
        }

        public void onShown()
        {
            Debug.Log("Tapsell: native ad shown " + adId);
        }

        /// <summary>
        /// Only logs here. The SDK opens the ad's target.
        /// </summary>
        public void onClicked()
        {
            Debug.Log("Tapsell: native ad clicked " + adId);
        }
    }


    public static class Tapsell
    {
        private static Action<TapsellAdFinishedResult> rewardListener;

        /// <summary>
        /// The app key is neither checked nor used, and nothing connects to Tapsell.
        /// </summary>
        public static void initialize(string appKey)
        {
            Debug.Log("Tapsell: initialize (test mode)");
        }

        /// <summary>
        /// Does nothing here. In the SDK it turns on debug logging.
        /// </summary>
        public static void setDebugMode(bool debug)
        {
        }

        public static void setPermissionHandlerConfig(int config)
        {
        }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable,
            Action<string> onNoAdAvailable, Action<TapsellError> onError, Action<string> onNoNetwork,
            Action<TapsellAd> onExpiring)
        {
            NextFrame.Later(() => onAdAvailable?.Invoke(new TapsellAd { adId = Guid.NewGuid().ToString("N"), zoneId = zoneId }));
        }

        public static void requestNativeBannerAd(MonoBehaviour caller, string zoneId,
            Action<TapsellNativeBannerAd> onRequestFilled, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork)
        {
            NextFrame.Later(() => onRequestFilled?.Invoke(new TapsellNativeBannerAd { adId = Guid.NewGuid().ToString("N") }));
        }

        public static void requestBannerAd(string zoneId, int bannerType, int horizontalGravity, int verticalGravity,
            Action<string> onRequestFilled, Action<string> onNoAdAvailable, Action<TapsellError> onError,
            Action<string> onNoNetwork, Action<string> onHideBanner)
        {
            NextFrame.Later(() => onNoAdAvailable?.Invoke(zoneId));
        }

        /// <summary>
        /// The options are ignored. Nothing is drawn, so back button, rotation, immersive and
        /// dialog settings have no effect.
        /// </summary>
        public static void showAd(TapsellAd ad, TapsellShowOptions options)
        {
            // Without an ad there is nothing to play: the ad ends at once, not completed.
            bool played = ad != null;
            var result = new TapsellAdFinishedResult
            {
                adId = ad?.adId, zoneId = ad?.zoneId, completed = played, rewarded = played
            };
            Debug.Log("Tapsell: showing test ad " + result.adId);
            NextFrame.Later(() => rewardListener?.Invoke(result));
        }

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
        {
            rewardListener = listener;
        }

        public static void onNativeBannerAdClicked(string adId)
        {
            Debug.Log("Tapsell: native banner clicked " + adId);
        }

    }
}

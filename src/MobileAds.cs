/*
 * Runs the game's ads: Tapsell rewarded video, a full-screen ad and two native banner slots, all
 * tuned by a JSON config fetched from a server. Awake publishes the single instance in the static
 * mobile_ads. Start initialises the SDK, then starts a video poll and an endless banner-refresh
 * coroutine. Video state moves through canReconnectToVideo, which is cleared while a request is
 * pending and set again by its callbacks, and through the shared videoAdsStatus flags.
 * ServerMessageUpdate rewrites the static limits and timers that the video gate, banner loop and
 * banner odds read later, then may show a server message dialog.
 */
using System;
using System.Collections;
using System.Threading;
using TapsellSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileAds : MonoBehaviour
{
    /// <summary>
    /// Rewarded-video zone used by OnVideoAdsChecking; GameCenter.googleplay_support switches it to
    /// the second zone string.
    /// </summary>
    private string defaultvideo_zoneid
    {
        get
        {
            string str = "YOUR_TAPSELL_VIDEO_ZONE_ID";
            if (GameCenter.googleplay_support)
                str = "YOUR_TAPSELL_VIDEO_ZONE_ID_GOOGLEPLAY";
            return str;
        }
    }

    private string hameNama_zoneid_a
    {
        get
        {
            string str = "YOUR_TAPSELL_NATIVE_ZONE_ID_A";
            if (GameCenter.googleplay_support)
                str = "YOUR_TAPSELL_NATIVE_ZONE_ID_A";
            return str;
        }
    }

    private string hameNama_zoneid_b
    {
        get
        {
            string str = "YOUR_TAPSELL_NATIVE_ZONE_ID_B";
            if (GameCenter.googleplay_support)
                str = "YOUR_TAPSELL_NATIVE_ZONE_ID_B";
            return str;
        }
    }

    /// <summary>
    /// Native zone used for banner slot 1 outside the main menu (see SetupNativeBanner); switches
    /// zone on googleplay_support.
    /// </summary>
    private string hameNama_zoneid_c
    {
        get
        {
            string str = "YOUR_TAPSELL_NATIVE_ZONE_ID_C";
            if (GameCenter.googleplay_support)
                str = "YOUR_TAPSELL_NATIVE_ZONE_ID_C_GOOGLEPLAY";
            return str;
        }
    }

    /// <summary>
    /// Zone requested by TapsellFullscreenBanner through RequestAd_Level.
    /// </summary>
    private string binabini_zoneid_a
    {
        get
        {
            string str = "YOUR_TAPSELL_INTERSTITIAL_ZONE_ID";
            if (GameCenter.googleplay_support)
                str = "YOUR_TAPSELL_INTERSTITIAL_ZONE_ID";
            return str;
        }
    }

    /// <summary>
    /// Availability, done and play-failed flags for the rewarded video, written by the request
    /// callbacks and the reward listener.
    /// </summary>
    public vdStatus videoAdsStatus;
    /// <summary>
    /// Singleton set in Awake; ServerMessageUpdate writes banner settings through it.
    /// </summary>
    public static MobileAds mobile_ads;
    /// <summary>
    /// Native zone for banner slot 1, chosen by SetupNativeBanner and read by
    /// requestNativeBannerAd.
    /// </summary>
    private string hameNama_zoneid_main;
    public int evrevio_banner_ads;
    public bool onCloseBanners;
    private string default_zoneid;
    /// <summary>
    /// Guards the one-time Tapsell.initialize call in VideoAdsInitialize.
    /// </summary>
    private bool initializeVideoSdk;
    /// <summary>
    /// Filled rewarded video from RequestAd_Default or RequestAd_Challenge; OnPlayVideoAds shows
    /// it.
    /// </summary>
    private TapsellAd adId;
    private TapsellAd adId_challenge;
    /// <summary>
    /// Filled full-screen ad from RequestAd_Level; ShowAds shows it.
    /// </summary>
    private TapsellAd adId_other;
    /// <summary>
    /// Cooldown in seconds between rewarded videos, set from the server config; zero or less turns
    /// the cooldown off.
    /// </summary>
    public static int video_max_timer;
    /// <summary>
    /// Unscaled time of the last completed video, stamped by SetVideoPlayTime. It is static and
    /// starts at 0, so the first cooldown counts from app start.
    /// </summary>
    private static float video_timer;
    /// <summary>
    /// Result flags for one full-screen request; RequestAd_Level clears both before asking.
    /// </summary>
    private bool fullbannerAd;
    private bool fullbannerFailed;
    public bool onMenuNativeBanner = true;
    public bool onWindowsNativeBanner = true;
    public bool onLevelFullscreenBanner = true;
    /// <summary>
    /// Current filled native ads for slots 1 and 2; RequestBannerAd nulls both before each refresh,
    /// so clicks do nothing until a new fill arrives.
    /// </summary>
    public static TapsellNativeBannerAd nativeAd;
    public static TapsellNativeBannerAd nativeAd2;
    private Thread threadConnect;
    private string massageLog = string.Empty;
    /// <summary>
    /// True when no rewarded-video request is pending; OnVideoAdsChecking clears it before
    /// requesting, and each of that request's five callbacks sets it again.
    /// </summary>
    private bool canReconnectToVideo = true;
    /// <summary>
    /// Seconds between banner refreshes in a level, and the extra in-level pause after each; both
    /// are overwritten by ServerMessageUpdate.
    /// </summary>
    public static int newNativeAdsTime_a = 60;
    public static int newNativeAdsTime_b = 30;
    private string jsonData;
    public string findMainWx = string.Empty;
    private string zoneMan = string.Empty;
    private bool bannerIsShow;
    public bool loadMessageData;
    public bool serverMessageTest;
    public string message_buttonEvent;
    private ban_sho banner_detail;
    public bool plus9Banner;
    /// <summary>
    /// Reward kind for the video being played (1 coins, 2 challenge replay), stored by
    /// OnPlayVideoAds and reset to -1 after OnVideoAdsConfirmed.
    /// </summary>
    private int mode_play = -1;

    /// <summary>
    /// Decides per banner build whether to take the house-banner path instead of Tapsell. A value
    /// of 0 or less always gives false.
    /// </summary>
    public bool getBannerAdsEvent
    {
        get
        {
            int draw = 0;
            bool houseBanner = false;
            if (this.evrevio_banner_ads > 0)
            {
                int range = 1000;
                draw = UnityEngine.Random.Range(0, range);
                // Sets the house-banner chance from evrevio_banner_ads, read as a percentage. The
                // width of a centred window is 1000 / (100 / p), using integer division. For
                // example, p = 25 gives 100 / 25 = 4 and a width of 250, so the window is
                // 375..625. p = 30 gives 100 / 30 = 3 and a width of 333, so the real odds round
                // away from p.
                int width = range / (100 / this.evrevio_banner_ads);
                Vector2 window = new Vector2(range / 2 - width / 2, range / 2 + width / 2);
                Debug.Log(string.Concat(draw, " , ", window));
                if (draw >= window.x && draw <= window.y)
                    houseBanner = true;
            }
            return houseBanner;
        }
    }

    /// <summary>
    /// False when the server cap is zero or less, or when the stored "dvt" play count has reached
    /// it. For example, cap 5 with 5 plays gives false.
    /// </summary>
    public bool GetVideoPlayTime()
    {
        bool canPlay = true;
        int videosPlayed = PlayerPrefs.GetInt("dvt", 0);
        if (GameCenter.max_video_ads <= 0)
            return false;
        if (videosPlayed >= GameCenter.max_video_ads)
            canPlay = false;
        return canPlay;
    }

    /// <summary>
    /// Records a completed video: it bumps the "dvt" count and starts the cooldown that
    /// VideoPauseByTime measures.
    /// </summary>
    public void SetVideoPlayTime()
    {
        int videosPlayed = PlayerPrefs.GetInt("dvt", 0) + 1;
        PlayerPrefs.SetInt("dvt", videosPlayed);
        MobileAds.video_timer = Time.unscaledTime;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this one object, with its coroutines and SDK callbacks, alive across
    /// scene loads; videoAdsStatus must exist before any callback writes to it.
    /// </summary>
    private void Awake()
    {
        MobileAds.mobile_ads = this;
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        this.videoAdsStatus = new vdStatus();
    }

    private void Start()
    {
        this.VideoAdsInitialize();
    }

    /// <summary>
    /// Initialises the SDK at most once, then always resets the native zone to the menu zone,
    /// starts the 30-second video poll, checks once right away and starts the banner loop.
    /// </summary>
    private void VideoAdsInitialize()
    {
        if (!this.initializeVideoSdk)
        {
            this.initializeVideoSdk = true;
            Debug.Log("VideoSetup");
            string applicationUnit = "YOUR_TAPSELL_APP_KEY";
            Tapsell.initialize(applicationUnit);
            Tapsell.setDebugMode(false);
            Tapsell.setPermissionHandlerConfig(1);
            this.canReconnectToVideo = true;
        }
        this.SetupNativeBanner(true);
        this.StartCoroutine(this.CheckingForVideoAds());
        this.OnVideoAdsChecking();
        this.StartCoroutine(this.RequestBannerAd());
    }

    public void SetupNativeBanner(bool main_menu)
    {
        if (main_menu)
            this.hameNama_zoneid_main = this.hameNama_zoneid_a;
        else
            this.hameNama_zoneid_main = this.hameNama_zoneid_c;
    }

    /// <summary>
    /// The flag is never set, so this polls every 30 s after a 6 s delay for the object's lifetime.
    /// The empty catch keeps one failing check from ending the coroutine.
    /// </summary>
    private IEnumerator CheckingForVideoAds()
    {
        var videoAvix = false;
        var timeEnd = 30;
        yield return new WaitForSeconds(6f);
        while (!videoAvix)
        {
            try
            {
                this.OnVideoAdsChecking();
            }
            catch
            {
            }
            yield return new WaitForSeconds(timeEnd);
        }
    }

    public void FullscreenBannerAd()
    {
        this.StartCoroutine(this.TapsellFullscreenBanner());
    }

    /// <summary>
    /// Full-screen ad flow: request, wait for a result, then show only if an ad filled.
    /// </summary>
    private IEnumerator TapsellFullscreenBanner()
    {
        this.RequestAd_Level(this.binabini_zoneid_a, false);
        // Waits frame by frame until RequestAd_Level's available callback sets fullbannerAd, or its
        // no-ad, error or no-network callback sets fullbannerFailed; only a filled ad is shown.
        while (!this.fullbannerAd && !this.fullbannerFailed)
            yield return new WaitForEndOfFrame();
        if (this.fullbannerAd)
            this.ShowAds();
    }

    public void SetMassageLog(string str)
    {
    }

    /// <summary>
    /// Builds a banner at once, then refreshes forever. In the menu it rebuilds every 60 s. In a
    /// level it waits newNativeAdsTime_a, reloads, and waits newNativeAdsTime_b more unless a level
    /// was just completed. With 60 and 30 that is one in-level rebuild every 90 s.
    /// </summary>
    public IEnumerator RequestBannerAd()
    {
        this.BuildBanner();
        yield return new WaitForEndOfFrame();
        bool act = false;
        bool inGame = false;
        while (!act)
        {
            if (GameManager._interface != null)
            {
                if (GameManager._interface.mainMenu)
                {
                    inGame = false;
                    yield return new WaitForSeconds(60f);
                }
                else
                {
                    inGame = true;
                    yield return new WaitForSeconds(MobileAds.newNativeAdsTime_a);
                }
            }
            else
            {
                // No game interface yet (start-up, or between scenes): wait a frame and look again.
                yield return new WaitForEndOfFrame();
                continue;
            }
            // Clearing the statics before LoadNativeAds lets the interface treat both slots as
            // empty until new fills arrive.
            MobileAds.nativeAd = null;
            MobileAds.nativeAd2 = null;
            if (GameManager._interface != null)
                GameManager._interface.LoadNativeAds();
            // inGame was fixed before the wait, so the scene is checked again here in case the
            // player returned to the menu meanwhile.
            if (inGame && GameManager._interface != null && !GameManager._interface.mainMenu)
            {
                bool con_now = true;
                if (GameManager._interface != null && GameManager._interface.completedLevelNow)
                    con_now = false;
                if (con_now)
                    yield return new WaitForSeconds(MobileAds.newNativeAdsTime_b);
            }
            this.BuildBanner();
        }
    }

    /// <summary>
    /// Logs the house banner's URL before OnBannerClick opens it.
    /// </summary>
    private void ClickCounter()
    {
        Debug.Log(this.banner_detail.url);
    }

    /// <summary>
    /// Slot 1 click. The house path opens banner_detail.url only when its status is set. The
    /// Tapsell path reports the click to the ad and the SDK. Both paths need a filled nativeAd
    /// first.
    /// </summary>
    public void OnBannerClick()
    {
        if (MobileAds.nativeAd == null)
            return;
        if (this.plus9Banner)
        {
            if (!this.banner_detail.status)
                return;
            this.ClickCounter();
            Application.OpenURL(this.banner_detail.url);
        }
        else
        {
            MobileAds.nativeAd.onClicked();
            Tapsell.onNativeBannerAdClicked(MobileAds.nativeAd.adId);
        }
    }

    /// <summary>
    /// Slot 2 click, the same as OnBannerClick but gated and reported on nativeAd2.
    /// </summary>
    public void OnBannerClick2()
    {
        if (MobileAds.nativeAd2 == null)
            return;
        if (this.plus9Banner)
        {
            if (!this.banner_detail.status)
                return;
            this.ClickCounter();
            Application.OpenURL(this.banner_detail.url);
        }
        else
        {
            MobileAds.nativeAd2.onClicked();
            Tapsell.onNativeBannerAdClicked(MobileAds.nativeAd2.adId);
        }
    }

    /// <summary>
    /// True while still cooling down. For example, with max 120 s, a last video at 300 s and now
    /// 350 s, 50 &lt; 120 gives true. A max of 0 or less always gives false.
    /// </summary>
    public bool VideoPauseByTime()
    {
        bool coolingDown = true;
        if ((double) Time.unscaledTime - MobileAds.video_timer >= MobileAds.video_max_timer)
            coolingDown = false;
        if (MobileAds.video_max_timer <= 0)
            coolingDown = false;
        return coolingDown;
    }

    /// <summary>
    /// Gates a new video request. It needs fakeLevel of at least videoProcessLevel - 1 (4 when that
    /// is 5) and no pending request. Then the play cap and cooldown must both allow it. Only then
    /// does it mark a request as pending and ask for a cached ad.
    /// </summary>
    private void OnVideoAdsChecking()
    {
        if (GameManager._interface.fakeLevel < GameManager.videoProcessLevel - 1 || !this.canReconnectToVideo)
            return;
        if (!this.GetVideoPlayTime())
        {
            this.SetMassageLog("Limited Video is " + GameCenter.max_video_ads.ToString());
        }
        else
        {
            if (this.VideoPauseByTime())
            {
                this.SetMassageLog("Timer Video is " + MobileAds.video_max_timer.ToString() + " Sec");
            }
            else
            {
                this.canReconnectToVideo = false;
                this.RequestAd_Default(this.defaultvideo_zoneid, true);
            }
        }
    }

    public void RequestAd_Default(string zone, bool cached)
    {
        // Callback order is filled, no ad, error, no network, expiring. Each one re-enables
        // canReconnectToVideo, directly or through the OnVideoAds helpers. Expiry goes through
        // OnVideoAdsFailed, which re-runs OnVideoAdsChecking to fetch a fresh ad.
        Tapsell.requestAd(zone, cached, result =>
        {
            Debug.Log("Action: onAdAvailable");
            this.adId = result;
            this.OnVideoAdsAvailable();
            this.SetMassageLog("onAdAvailable , " + result.adId + " , " + result.zoneId);
        }, zoneId =>
        {
            Debug.Log("No Ad Available");
            this.OnVideoAdsNoAvailable();
            this.videoAdsStatus.videoAdsAvailable = false;
            this.SetMassageLog("onNoAdAvailable , " + zoneId);
        }, error =>
        {
            Debug.Log(error.error);
            this.videoAdsStatus.videoAdsAvailable = false;
            this.canReconnectToVideo = true;
            this.SetMassageLog("onError: " + error.error + " , " + error.zoneId);
        }, zoneId =>
        {
            Debug.Log("No Network");
            this.videoAdsStatus.videoAdsAvailable = false;
            this.canReconnectToVideo = true;
            this.SetMassageLog("onNoNetwork , " + zoneId);
        }, result =>
        {
            Debug.Log("Expiring");
            this.OnVideoAdsFailed();
            this.videoAdsStatus.videoAdsAvailable = false;
            this.SetMassageLog("onExpiring , " + result.adId + " , " + result.zoneId);
        });
    }

    /// <summary>
    /// Handles results exactly as RequestAd_Default, storing the filled ad in the same adId that
    /// OnPlayVideoAds shows.
    /// </summary>
    public void RequestAd_Challenge(string zone, bool cached)
    {
        Tapsell.requestAd(zone, cached, result =>
        {
            Debug.Log("Action: onAdAvailable");
            this.adId = result;
            this.OnVideoAdsAvailable();
            this.SetMassageLog("onAdAvailable , " + result.adId + " , " + result.zoneId);
        }, zoneId =>
        {
            Debug.Log("No Ad Available");
            this.OnVideoAdsNoAvailable();
            this.videoAdsStatus.videoAdsAvailable = false;
            this.SetMassageLog("onNoAdAvailable , " + zoneId);
        }, error =>
        {
            Debug.Log(error.error);
            this.videoAdsStatus.videoAdsAvailable = false;
            this.canReconnectToVideo = true;
            this.SetMassageLog("onError: " + error.error + " , " + error.zoneId);
        }, zoneId =>
        {
            Debug.Log("No Network");
            this.videoAdsStatus.videoAdsAvailable = false;
            this.canReconnectToVideo = true;
            this.SetMassageLog("onNoNetwork , " + zoneId);
        }, result =>
        {
            Debug.Log("Expiring");
            this.OnVideoAdsFailed();
            this.videoAdsStatus.videoAdsAvailable = false;
            this.SetMassageLog("onExpiring , " + result.adId + " , " + result.zoneId);
        });
    }

    /// <summary>
    /// Clearing both flags first stops TapsellFullscreenBanner from acting on a previous result.
    /// The expiring callback sets neither flag.
    /// </summary>
    public void RequestAd_Level(string zone, bool cached)
    {
        this.fullbannerAd = false;
        this.fullbannerFailed = false;
        Tapsell.requestAd(zone, cached, result =>
        {
            Debug.Log("Action: onAdAvailable");
            this.adId_other = result;
            this.SetMassageLog("onAdAvailable , " + result.adId + " , " + result.zoneId);
            this.fullbannerAd = true;
        }, zoneId =>
        {
            Debug.Log("No Ad Available");
            this.SetMassageLog("onNoAdAvailable , " + zoneId);
            this.fullbannerFailed = true;
        }, error =>
        {
            Debug.Log(error.error);
            this.SetMassageLog("onError: " + error.error + " , " + error.zoneId);
            this.fullbannerFailed = true;
        }, zoneId =>
        {
            Debug.Log("No Network");
            this.SetMassageLog("onNoNetwork , " + zoneId);
            this.fullbannerFailed = true;
        }, result =>
        {
            Debug.Log("Expiring");
            this.SetMassageLog("onExpiring , " + result.adId + " , " + result.zoneId);
        });
    }

    /// <summary>
    /// Draws the house-banner odds once per build. That path delays 15 s and then still runs
    /// TapsellBanner.
    /// </summary>
    private void BuildBanner()
    {
        if (this.getBannerAdsEvent)
            this.StartCoroutine(this.Plus9GamesBanner());
        else
            this.TapsellBanner();
    }

    /// <summary>
    /// In the menu only slot 1 is requested. In a level slot 2 is always requested, and slot 1 too
    /// when a level was just completed.
    /// </summary>
    private void TapsellBanner()
    {
        if (GameManager._interface == null)
            return;
        if (GameManager._interface.mainMenu)
        {
            this.requestNativeBannerAd();
        }
        else
        {
            if (GameManager._interface.completedLevelNow)
                this.requestNativeBannerAd();
            this.requestNativeBannerAd2();
        }
    }

    /// <summary>
    /// Skipped when GetGamePay is true, the server turned menu banners off, banners are closed, or
    /// the platform isn't Android. A fill lands in the static nativeAd. If the request throws, the
    /// catch retries through Plus9GamesBanner.
    /// </summary>
    public void requestNativeBannerAd()
    {
        if (InAppScript._inapp.GetGamePay() || !this.onMenuNativeBanner || (this.onCloseBanners || Application.platform != RuntimePlatform.Android))
            return;
        try
        {
            Tapsell.requestNativeBannerAd(this, this.hameNama_zoneid_main, result =>
            {
                Debug.Log("Action: onNativeRequestFilled");
                this.SetMassageLog("nativeAd: onAdAvailable");
                MobileAds.nativeAd = result;
            }, zoneId =>
            {
                Debug.Log("No Ad Available");
                this.SetMassageLog("nativeAd: onNoAdAvailable");
            }, error =>
            {
                Debug.Log(error.error);
                this.SetMassageLog("nativeAd: onError - " + error.error);
            }, zoneId =>
            {
                Debug.Log("No Network: " + zoneId);
                this.SetMassageLog("nativeAd: onNoNetwork");
            });
        }
        catch
        {
            this.StartCoroutine(this.Plus9GamesBanner());
        }
    }

    /// <summary>
    /// Same as requestNativeBannerAd for slot 2 on the fixed b zone, also skipped while
    /// GameCenter.challengeTimer is set.
    /// </summary>
    public void requestNativeBannerAd2()
    {
        if (InAppScript._inapp.GetGamePay() || !this.onWindowsNativeBanner || (this.onCloseBanners || GameCenter.challengeTimer || Application.platform != RuntimePlatform.Android))
            return;
        try
        {
            Tapsell.requestNativeBannerAd(this, this.hameNama_zoneid_b, result =>
            {
                Debug.Log("Action: onNativeRequestFilled");
                this.SetMassageLog("nativeAd: onAdAvailable");
                MobileAds.nativeAd2 = result;
            }, zoneId =>
            {
                Debug.Log("No Ad Available");
                this.SetMassageLog("nativeAd: onNoAdAvailable");
            }, error =>
            {
                Debug.Log(error.error);
                this.SetMassageLog("nativeAd: onError - " + error.error);
            }, zoneId =>
            {
                Debug.Log("No Network: " + zoneId);
                this.SetMassageLog("nativeAd: onNoNetwork");
            });
        }
        catch
        {
            this.StartCoroutine(this.Plus9GamesBanner());
        }
    }

    /// <summary>
    /// Requests a 320x50 banner at bottom centre and waits frame by frame until the filled callback
    /// sets bannerIsShow, then calls HideBannerAd. Nothing shown resets bannerIsShow, so later
    /// calls pass straight through. With no fill, the coroutine keeps waiting.
    /// </summary>
    public IEnumerator StandardBanner(string zoneName = null)
    {
        Tapsell.requestBannerAd(zoneName, BannerType.BANNER_320x50, Gravity.BOTTOM, Gravity.CENTER, zoneId =>
        {
            Debug.Log("Action: onBannerRequestFilledAction");
            this.bannerIsShow = true;
        }, zoneId =>
        {
            Debug.Log("Action: onNoBannerAdAvailableAction");
        }, tapsellError =>
        {
            Debug.Log("Action: onBannerAdErrorAction");
        }, zoneId =>
        {
            Debug.Log("Action: onNoNetworkAction");
        }, zoneId =>
        {
            Debug.Log("Action: onHideBannerAction");
        });
        while (!this.bannerIsShow)
            yield return new WaitForEndOfFrame();
        this.HideBannerAd();
    }

    public void ShowBannerAd()
    {
    }

    public void HideBannerAd()
    {
    }

    /// <summary>
    /// Plays the cached rewarded video with back disabled and portrait locked. mPlay picks the
    /// reward that OnVideoAdsConfirmed grants.
    /// </summary>
    public void OnPlayVideoAds(int mPlay)
    {
        this.mode_play = mPlay;
        Debug.Log("Open Video!");
        this.videoAdsStatus.videoAdsPlayFailed = false;
        this.videoAdsStatus.videoAdsIsDone = false;
        TapsellShowOptions options = new TapsellShowOptions();
        options.backDisabled = true;
        options.immersiveMode = false;
        options.rotationMode = TapsellShowOptions.ROTATION_LOCKED_PORTRAIT;
        options.showDialog = true;
        Tapsell.showAd(this.adId, options);
        // Completed views go to OnVideoAdsConfirmed. Otherwise OnVideoAdsFailed already re-checks
        // through FailedVideoAdsEvent, and the second OnVideoAdsChecking stops at
        // canReconnectToVideo if the first one started a request.
        Tapsell.setRewardListener(result =>
        {
            this.canReconnectToVideo = true;
            Debug.Log("onFinished, adId:" + result.adId + ", zoneId:" + result.zoneId + ", completed:" + result.completed + ", rewarded:" + result.rewarded);
            this.SetMassageLog("onFinished, adId:" + result.adId + ", zoneId:" + result.zoneId + ", completed:" + result.completed + ", rewarded:" + result.rewarded);
            if (result.completed)
            {
                this.OnVideoAdsConfirmed();
            }
            else
            {
                this.OnVideoAdsFailed();
                this.OnVideoAdsChecking();
            }
        });
    }

    /// <summary>
    /// Shows the full-screen ad from RequestAd_Level, with back allowed and no confirmation dialog.
    /// </summary>
    public void ShowAds()
    {
        Debug.Log("Open Ads!");
        TapsellShowOptions options = new TapsellShowOptions();
        options.backDisabled = false;
        options.immersiveMode = false;
        options.rotationMode = TapsellShowOptions.ROTATION_LOCKED_PORTRAIT;
        options.showDialog = false;
        Tapsell.showAd(this.adId_other, options);
    }

    /// <summary>
    /// Lets the game interface refresh its free-hint item after each video state change.
    /// </summary>
    public void RefreshItemsVideo()
    {
        GameManager._interface.SetupFreeHint();
    }

    private void OnVideoAdsAvailable()
    {
        this.canReconnectToVideo = true;
        this.videoAdsStatus.videoAdsAvailable = true;
        this.videoAdsStatus.videoAdsPlayFailed = false;
        this.RefreshItemsVideo();
    }

    /// <summary>
    /// Counts the play and starts the cooldown before re-checking, so that check normally stops at
    /// VideoPauseByTime. mode_play is copied first because it is reset to -1 before
    /// send_videoad_detail reports it. "vads" is a separate running total sent as a tag.
    /// </summary>
    private void OnVideoAdsConfirmed()
    {
        this.canReconnectToVideo = true;
        this.videoAdsStatus.videoAdsIsDone = true;
        this.videoAdsStatus.videoAdsAvailable = false;
        this.videoAdsStatus.videoAdsPlayFailed = false;
        this.SetVideoPlayTime();
        this.OnVideoAdsChecking();
        this.RefreshItemsVideo();
        int mode_play = this.mode_play;
        // Mode 1 grants coins after a short delay. Mode 2 starts a fast challenge and records the
        // free replay in the challenge tags.
        if (this.mode_play == 1)
            this.StartCoroutine(this.CompletedVideoAdsEvent());
        if (this.mode_play == 2)
        {
            GameManager._interface.LoadingPanel(true);
            GameManager._interface.StartChallengeFast();
            ++GameCenter.new_chtag.re_video;
            ++GameCenter.new_chtag.re_today_free;
            GameManager._interface.SaveChallengeTags();
            GameManager._interface.send_challenge_detail("repray_free");
        }
        this.mode_play = -1;
        int videoAds = PlayerPrefs.GetInt("vads", 0) + 1;
        PlayerPrefs.SetInt("vads", videoAds);
        GameCenter.SendTag("VideoAds", videoAds);
        GameManager._interface.send_videoad_detail(mode_play);
    }

    /// <summary>
    /// Debug key: pressing q logs a draw from 0..3998 and its thousand bucket, for example 2718
    /// gives 2.
    /// </summary>
    private void Update()
    {
        if (!Input.GetKeyDown("q"))
            return;
        int draw = UnityEngine.Random.Range(0, 3999);
        Debug.Log(string.Concat(draw, " , ", Mathf.FloorToInt(draw / 1000f)));
    }

    /// <summary>
    /// Marks play failed without clearing availability; the calling no-ad callback clears
    /// videoAdsAvailable right after.
    /// </summary>
    private void OnVideoAdsNoAvailable()
    {
        this.canReconnectToVideo = true;
        this.videoAdsStatus.videoAdsPlayFailed = true;
        this.RefreshItemsVideo();
    }

    private void OnVideoAdsFailed()
    {
        this.canReconnectToVideo = true;
        this.videoAdsStatus.videoAdsPlayFailed = true;
        this.FailedVideoAdsEvent();
    }

    /// <summary>
    /// Shows a one-button dialog with id "Hints_VideoAds_Open" through MessageScript.
    /// </summary>
    public void OpenVideoWindows()
    {
        msgClass mOption = new msgClass();
        mOption.message_id = "Hints_VideoAds_Open";
        mOption.title_text = "راهنمایی رایگان";
        mOption.ok_button_text = "قبول";
        mOption.cancel_button = false;
        mOption.description_text = "ویدئو تبلیغاتی ببین و سکه جایزه ببر تا بتونی راهنمای بیشتری بگیری!";
        MessageScript._message.ShowNewMessage(mOption);
    }

    /// <summary>
    /// Same kind of one-button dialog, with id "Replay_VideoAds_Open", for the daily challenge.
    /// </summary>
    public void Cht_OpenVideoWindows()
    {
        msgClass mOption = new msgClass();
        mOption.message_id = "Replay_VideoAds_Open";
        mOption.title_text = "چالش روزانه";
        mOption.ok_button_text = "قبول";
        mOption.cancel_button = false;
        mOption.description_text = "ویدئو تبلیغاتی ببین و چالش روزانه را شروع کن!";
        MessageScript._message.ShowNewMessage(mOption);
    }

    /// <summary>
    /// After 0.5 s it animates 40 coins from the message coin anchor at 1.45 scale, then shows a
    /// reward dialog reading "+40".
    /// </summary>
    private IEnumerator CompletedVideoAdsEvent()
    {
        yield return new WaitForSeconds(0.5f);
        int addCoins = 40;
        Vector3 addPos = MessageScript._message.transformCoins.position;
        this.StartCoroutine(GameManager._interface.AddCoins(addCoins, addPos, new Vector3(1.45f, 1.45f, 1.45f), true));
        msgClass mOption = new msgClass();
        mOption.message_id = "VideoAds";
        mOption.title_text = "ویدئو";
        mOption.ok_button_text = "قبول";
        mOption.cancel_button = false;
        mOption.coins_ui = true;
        mOption.description_text = "تبریک!\nجایزه را گرفتی";
        mOption.coins_ui_text = "+" + addCoins.ToString();
        MessageScript._message.ShowNewMessage(mOption);
    }

    /// <summary>
    /// Shared failure path: it requests a replacement video if the gates allow it and refreshes the
    /// hint item.
    /// </summary>
    public void FailedVideoAdsEvent()
    {
        this.OnVideoAdsChecking();
        this.RefreshItemsVideo();
    }

    /// <summary>
    /// Polls get_response each frame until it is non-zero. Empty content stops here, before any
    /// setting changes.
    /// </summary>
    public IEnumerator ServerMessageUpdate()
    {
        this.loadMessageData = false;
        sr_msg_man main_message = new sr_msg_man();
        main_message.old_message = new sr_msg();
        main_message.new_message = new sr_msg();
        get_com new_com = new get_com();
        string url = "http://messages.example/server/messages/fn_message.json";
        if (GameCenter.googleplay_support)
            url = "http://messages.example/server/messages/fn_message_googleplay.json";
        bool is_done = false;
        new_com.SetURL(url);
        while (!is_done)
        {
            is_done = new_com.get_response != 0;
            yield return new WaitForEndOfFrame();
        }
        if (new_com.get_content == string.Empty)
            yield break;
        Debug.Log("Message: " + new_com.get_content);
        main_message = JsonUtility.FromJson<sr_msg_man>(new_com.get_content);
        yield return new WaitForEndOfFrame();
        // new_message applies only when "Version " plus Application.version (for example "Version
        // 1.2") equals its last_version. Any other build uses old_message and shows the update
        // button.
        string verx = "Version " + Application.version;
        string main_file = string.Empty;
        sr_msg message_ok = main_message.new_message;
        if (GameManager._interface != null)
            GameManager._interface.newUpdateButton.SetActive(false);
        if (verx != main_message.new_message.last_version)
        {
            message_ok = main_message.old_message;
            if (GameManager._interface != null)
                GameManager._interface.newUpdateButton.SetActive(true);
        }
        main_file = message_ok.message_file;
        Debug.Log("Message: " + message_ok.enabled);
        GameCenter.max_video_ads = message_ok.video_ads;
        MobileAds.video_max_timer = message_ok.video_ads_time;
        GameManager.startupNewBanner = message_ok.level_start_banners;
        // Keeps at least 5: a config value of 3 becomes 5, while 8 stays 8.
        if (GameManager.startupNewBanner <= 5)
            GameManager.startupNewBanner = 5;
        GameCenter.package_installed = message_ok.package_installed;
        // Invoke calls by name, so the string must match the PackageInstalled method.
        this.Invoke("PackageInstalled", 2f);
        // The saved offer defaults to "{ }" when no "offst" key exists, giving an empty storeT
        // with no id.
        string offer_json = GameCenter.LoadGame("offst", "{ }");
        GameManager.offer_store = JsonUtility.FromJson<storeT>(offer_json);
        string offer_id = GameManager.offer_store.id;
        Debug.Log("hint_offer_id: " + offer_id + " , " + message_ok.hint_offer_id + " , " + message_ok.hint_show_timer);
        if (message_ok.hint_offer_active)
        {
            GameManager.hint_show_timer = message_ok.hint_show_timer;
            // A new offer applies only when its id is non-empty and differs from the saved one, so
            // the same offer isn't reset on every launch.
            if (message_ok.hint_offer_id != offer_id && message_ok.hint_offer_id != string.Empty)
            {
                GameManager.offer_store.count = message_ok.hint_offer_discount;
                if (!GameCenter.groupKeyStore.Contains("HintOffer_"))
                {
                    DateTime sDate = GameManager._interface.StringToDateTime(message_ok.hint_offer_date);
                    int actDate = DateTime.Compare(DateTime.Now, sDate);
                    bool hint_endTime = false;
                    // With date support, the offer is already ended once now reaches
                    // hint_offer_date. Without it, the end date becomes now plus hint_offer_time
                    // seconds, in invariant-culture form, and the offer starts open.
                    if (actDate >= 0 && message_ok.hint_date_support)
                        hint_endTime = true;
                    if (!message_ok.hint_date_support)
                    {
                        hint_endTime = false;
                        message_ok.hint_offer_date = DateTime.Now.AddSeconds(message_ok.hint_offer_time).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    Debug.Log("actDate: " + actDate);
                    GameManager.offer_store.date = message_ok.hint_offer_date;
                    GameManager.offer_store.time = message_ok.hint_offer_time;
                    GameManager.offer_store.id = message_ok.hint_offer_id;
                    GameManager.offer_store.endTime = hint_endTime;
                    GameManager.offer_store.type = "windows";
                    string sr_json = JsonUtility.ToJson(GameManager.offer_store);
                    GameCenter.SaveGame("offst", sr_json);
                }
                else
                {
                    GameManager.offer_store.id = message_ok.hint_offer_id;
                    string sr_json = JsonUtility.ToJson(GameManager.offer_store);
                    GameCenter.SaveGame("offst", sr_json);
                }
            }
        }
        else if (GameManager.offer_store.type != "noti")
        {
            GameManager.offer_store = null;
            GameCenter.DeleteKey("offst");
        }
        GameManager.free_replay = message_ok.free_challenge;
        // The startup challenge prompt is set only while no challenge has been played today.
        if (GameCenter.new_chtag.re_today <= 0)
            GameManager.displayChallengeStartup = message_ok.open_challenge;
        Debug.Log("max_video_ads: " + GameCenter.max_video_ads);
        MobileAds.mobile_ads.evrevio_banner_ads = message_ok.evrevio_banner_ads;
        MobileAds.mobile_ads.onMenuNativeBanner = message_ok.menu_banner;
        MobileAds.mobile_ads.onWindowsNativeBanner = message_ok.windows_banner;
        MobileAds.mobile_ads.onLevelFullscreenBanner = message_ok.level_banner;
        GameManager.fu_admax = message_ok.level_counter_banner;
        MobileAds.newNativeAdsTime_a = message_ok.ads_timer;
        MobileAds.newNativeAdsTime_b = message_ok.ads_pause_timer;
        // Only the refresh interval gets a 60 s fallback; newNativeAdsTime_b is used as sent.
        if (MobileAds.newNativeAdsTime_a <= 0)
            MobileAds.newNativeAdsTime_a = 60;
        if (GameManager._interface != null)
        {
            if (GameManager._interface.naitveAdsPanel != null && !message_ok.menu_banner)
                GameManager._interface.naitveAdsPanel.gameObject.SetActive(false);
            if (GameManager._interface.naitveAds2Panel != null && !message_ok.windows_banner)
                GameManager._interface.naitveAds2Panel.gameObject.SetActive(false);
            if (GameManager._interface.naitveAds2Panel != null)
                GameManager._interface.naitveAds2Panel.gameObject.SetActive(false);
        }
        GameCenter.extra_shop_package = message_ok.extra_shop_package;
        GameCenter.push_new_update = message_ok.push_new_update;
        // Marks the config as applied before the optional message, so readers don't wait for the
        // dialog.
        this.loadMessageData = true;
        // Test mode forces the message on and, below, skips both date gates; it is cleared after
        // the dialog shows.
        if (this.serverMessageTest)
            message_ok.enabled = true;
        if (!message_ok.enabled)
            yield break;
        // Second fetch: the message body named by message_file, polled the same way.
        url = "http://messages.example/server/messages/" + main_file;
        is_done = false;
        new_com.SetURL(url);
        while (!is_done)
        {
            is_done = new_com.get_response != 0;
            yield return new WaitForEndOfFrame();
        }
        is_done = false;
        if (new_com.get_content == string.Empty)
            yield break;
        string content_file = new_com.get_content;
        yield return new WaitForSeconds(0.25f);
        if (GameManager._interface != null)
        {
            // Waits until no other window is opening, twice with a 0.15 s gap, to catch a window
            // that opens just after the first wait.
            while (GameManager._interface.pauseToOpenNewWindows)
                yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.15f);
            while (GameManager._interface.pauseToOpenNewWindows)
                yield return new WaitForEndOfFrame();
        }
        Debug.Log(message_ok.start_date);
        // Dates are checked only when end_date is set. Past the end, no message. Past the start,
        // it shows once per start_date, remembered under "gdstr". Before the start it shows every
        // time.
        if (message_ok.end_date != string.Empty)
        {
            bool com_act = this.GetCompareDate(message_ok.end_date);
            if (this.serverMessageTest)
                com_act = false;
            if (com_act)
                yield break;
            com_act = this.GetCompareDate(message_ok.start_date);
            if (this.serverMessageTest)
                com_act = false;
            if (com_act)
            {
                string date_store = PlayerPrefs.GetString("gdstr", string.Empty);
                if (date_store != message_ok.start_date)
                    PlayerPrefs.SetString("gdstr", message_ok.start_date);
                else
                    yield break;
            }
        }
        yield return new WaitForSeconds(0.25f);
        msgClass mOption = new msgClass();
        mOption.cancel_button = false;
        mOption.message_id = message_ok.message_id;
        mOption.title_text = message_ok.message_title;
        mOption.ok_button_text = message_ok.message_button;
        mOption.windows_scale = message_ok.message_scale;
        mOption.text_box = false;
        mOption.line_box = true;
        mOption.hand_tutorial = true;
        mOption.adv_title_text = message_ok.message_text;
        mOption.adv_description_text = content_file;
        // Kept for whatever reacts to this dialog's button.
        this.message_buttonEvent = message_ok.button_event;
        MessageScript._message.ShowNewMessage(mOption);
        this.serverMessageTest = false;
    }

    /// <summary>
    /// True only when now is strictly later than old_date. The date is parsed with the current
    /// culture, and Convert.ToDateTime throws on text it can't parse.
    /// </summary>
    public bool GetCompareDate(string old_date)
    {
        bool passed = false;
        int compare = DateTime.Compare(DateTime.Now, Convert.ToDateTime(old_date));
        Debug.Log("Store: " + old_date + " , Compare: " + compare);
        if (compare > 0)
            passed = true;
        return passed;
    }

    /// <summary>
    /// Waits one frame plus 15 s, then retries the Tapsell banner request.
    /// </summary>
    public IEnumerator Plus9GamesBanner()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(15f);
        this.TapsellBanner();
    }

    /// <summary>
    /// Target of the delayed Invoke in ServerMessageUpdate; it does nothing when no StartupGame
    /// instance exists.
    /// </summary>
    private void PackageInstalled()
    {
        if (StartupGame._startupGame != null)
            StartupGame._startupGame.PackageInstalled();
    }
}

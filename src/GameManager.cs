/*
 * Runs both the menu scene and the level scene of a letter-wheel word game. It picks its path from
 * the mainMenu flag and exposes itself to other scripts through the static _interface. In a level,
 * Awake reads the saved progress or the daily-challenge store, and SetupDataWords loads and
 * shuffles the level's letters. Start then builds the answer rows and the wheel, and Update turns
 * pointer drags over the wheel into a word that UnselectToCards checks on release against the
 * level words and the hidden words. Found words, hints, hidden-word progress, coins and level
 * position are stored through GameCenter.SaveGame and PlayerPrefs. When GameCenter.challengeTimer
 * is set, the same scene runs a timed two-round challenge that AddPoints and
 * Cht_PointProsessUpdate score against a target. Scene changes use build indexes: one back for the
 * menu, one forward (or the same index reloaded) for the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MD.PersianDateTime;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Source of the pass lock that Awake copies into GameCenter.passLock before any level data is
    /// read.
    /// </summary>
    public MyPassLock mpc;
    /// <summary>
    /// Selects the menu path or the level path in Awake, Start and Update, and which native-ad
    /// panel flag Plus9GameBannerUpdate clears.
    /// </summary>
    public bool mainMenu;
    public bool isWordCounter;
    /// <summary>
    /// Copied into GameCenter.tryDecrypt only in the menu scene. SetupDataWords and
    /// Menu_OpenDailyChallenge read GameCenter's copy, so a level scene uses whatever the menu last
    /// set.
    /// </summary>
    public bool tryDecrypt;
    public LayerMask circleLayer;
    /// <summary>
    /// 1-based chapter of the level being played. It comes from the saved store (curCh) or, in the
    /// challenge, from cht_store.getChapter.
    /// </summary>
    public int chapterNumber = 1;
    /// <summary>
    /// 1-based level inside the chapter. Every lookup uses chapterWords.levels[levelNumber - 1], so
    /// 0 is out of range.
    /// </summary>
    public int levelNumber = 1;
    /// <summary>
    /// Running level count across all chapters (store.allLv). It is shown in the HUD, compared with
    /// the tutorial and feature thresholds, and used in the "fnw" save key and in the analytics
    /// strings.
    /// </summary>
    public int fakeLevel = 1;
    /// <summary>
    /// Count of letter cells built by GenerateWordsInRows; reset to 0 again before the challenge's
    /// special rows are counted.
    /// </summary>
    public int allWordsNumber;
    /// <summary>
    /// Length of the longest answer row (or, in the challenge, of the round's letter set). It feeds
    /// the help text and caps the hint scan in DisplayAWord.
    /// </summary>
    public int maxLenNumber;
    /// <summary>
    /// Shortest accepted word length. GenerateWordsInRows resets it to 100 and lowers it per row;
    /// in the challenge it is replaced by the round's start or end length.
    /// </summary>
    public int minLenNumber;

    public chpN chapterManager;

    public chapterM chapterWords;
    /// <summary>
    /// One flag per level word, in the same order as chapterWords words and allWordLines. It is
    /// sized in SetupDataWords and pre-filled from saved finds by DisplayNormalFindingWords.
    /// </summary>
    public bool[] wordCompleted;
    /// <summary>
    /// One flag per hidden word of the level. It is created only when the level has a hiddenWord
    /// list.
    /// </summary>
    public bool[] hiddenWordCompleted;

    /// <summary>
    /// Current letter order on the wheel. In the challenge its trailing letters are the ones held
    /// back for the second round (see GetchallengeTimerEndWords).
    /// </summary>
    public string mainWordText = string.Empty;
    private string mainWriteText = string.Empty;
    /// <summary>
    /// Furthest level reached in the saved chapter, set by LoadStartLevels from store.lastLv.
    /// </summary>
    private int maxCurrentLevel = 1;
    public string splitWordTest = string.Empty;
    public Vector2 chapterWordsRandom = new Vector2(34, 100);

    /// <summary>
    /// Saved current level inside the chapter. It is static so it outlives scene reloads;
    /// CheckingCompletedLevel compares it with the chapter's level count to detect a chapter end.
    /// </summary>
    public static int mainLevelNumber = 1;
    /// <summary>
    /// Overall level from which the free-hint button and the video tutorial step become available.
    /// </summary>
    public static int videoProcessLevel = 41;
    /// <summary>
    /// Month text for the version label, cached for the whole run so the file or asset is read only
    /// on the first scene that shows it.
    /// </summary>
    private static string checkigVersion = string.Empty;

    //##### Tutorial Manager
    public GameObject[] tutorialsPanel;
    /// <summary>
    /// Panel opened by StartupLevels at level 33 and by GoToChallengeTutorial for challenge
    /// tutorial step 2.
    /// </summary>
    public GameObject challengeTutorial;

    //#### Shop & Coins
    public ItemScript gameShopPanel;

    //#### Ask Friend
    public GameObject askFriendsButton;

    //#### Coins Free
    public GameObject freeHintsButton;

    //#### Free Offer
    public GameObject specialWordsButton;

    //#### Level Counter
    public Text levelNumberText;

    //#### Coins 
    public Text coinsNumberText;
    /// <summary>
    /// Burst played on the HUD coin counter when a flying coin icon arrives and the real counter is
    /// visible.
    /// </summary>
    public ParticleSystem coinsNumberEffect;
    /// <summary>
    /// When this HUD block is inactive, AddCoins animates coinsFake instead of the real counter.
    /// </summary>
    public GameObject coinsMain;
    public ItemScript coinsFake;

    //#### Circle Words
    public Animator guessWordEffect;
    /// <summary>
    /// Template letter: CircleWordBuilder writes angle, radius and letter into it, then clones it
    /// or copies those values into an existing letter.
    /// </summary>
    public CircleWordScript circleWordScript;
    public Transform circleWordParent;

    //#### Curved Line
    public GameObject curvedLine;
    /// <summary>
    /// Trail drawn through the pointCurve objects; UnselectToCards clears it by setting its vertex
    /// count to 0.
    /// </summary>
    public LineRenderer lineRender;
    /// <summary>
    /// Follows the raycast hit point while the pointer is held; the trailing curve point is placed
    /// on it each frame.
    /// </summary>
    public GameObject connsx;

    //#### Words & Letters
    public GameObject WriteWordRoot;
    /// <summary>
    /// Shows the word being typed (mainWriteText).
    /// </summary>
    public Text WriteWordText;
    /// <summary>
    /// Template cell for one letter of an answer row.
    /// </summary>
    public WordWriteText mainWordRows;
    /// <summary>
    /// Parent of the answer rows. Start swaps it for mainAnswerChallengePanel in the challenge so
    /// GenerateWordsInRows builds there.
    /// </summary>
    public Transform mainAnswerPanel;
    public Transform mainAnswerChallengePanel;
    /// <summary>
    /// Help popup with the allowed word lengths; it is hidden after the first scored word or hint
    /// in the challenge.
    /// </summary>
    public ItemScript mainAnswerChallengeHelpPanel;
    public GameObject mainRowLine;

    /// <summary>
    /// List of the challenge's special words; its rows are built by GenerateWordsInRows and
    /// Menu_OpenDailyChallenge under sp_parent.
    /// </summary>
    public ItemScript specialWordsListPanel;
    public Transform sp_parent;
    public ItemScript sp_mainRowLine;
    public WordWriteText sp_mainWordText;

    /// <summary>
    /// Daily-challenge window in the menu, filled by Menu_OpenDailyChallenge.
    /// </summary>
    public ItemScript dailyChallenge_menu;

    //#### Completed Panel
    public GameObject completedPanel;
    public AudioSource completedAudio;
    public GameObject levelCompletedButton;
    public GameObject chapterCompletedPanel;
    public Text chapterCompletedReward;
    public Image completedImage;
    /// <summary>
    /// Indexed by chapID in CheckingCompletedLevel: 0 for a finished level, 1 for a finished
    /// chapter.
    /// </summary>
    public Sprite[] completedType;

    //#### Daily Bonus
    public ItemScript addCoinsEffect;

    public GameObject mainChestOpen;
    public GameObject tutorialOpenChest;
    public ItemScript dailyBonusPanel;
    /// <summary>
    /// Short popup used by AlarmMessage for rejected or repeated words.
    /// </summary>
    public ItemScript alreadyWordAlarm;
    /// <summary>
    /// Short popup used by NewStepMessage for round and time messages.
    /// </summary>
    public ItemScript startStepAlarm;
    public ItemScript lessCoinsAlarm;
    public ItemScript hiddenWordsUI;
    public ItemScript hiddenWordsPanel;
    public ItemScript findingWordsPanel;

    public ItemScript challengeWordsUI;
    public ItemScript lastChallengePanelUI;
    public ItemScript challengeCompletedPanel;

    /// <summary>
    /// Pool of point particles. An object that is active counts as busy, and CheckPointsEffect
    /// skips it.
    /// </summary>
    public MoveEffect[] pointsEffect;
    public GameObject hitEffect;

    public GameObject gameRatePanel;

    //#### Audio FX
    public AudioSource[] autoSelectSource;

    public AudioClip faliedSelectAudio;
    public AudioClip closeButtonSelectAudio;
    public AudioClip guessSelectAudio;
    public AudioClip skillSelectAudio;
    public AudioClip victorySelectAudio;
    public AudioClip collectCoinsAudio;
    public AudioClip rearrangeAudio;
    public AudioClip addCoinsAudio;
    public AudioClip chestButtonAudio;
    public AudioClip lessCoinsAudio;

    public AudioClip fullHideenWordsAudio;
    public AudioClip openBookAudio;
    public AudioClip hiddenBookAudio;
    public AudioClip addToBookAudio;
    public AudioClip pointRewardAudio;

    public AudioClip addPointChallenge;
    public AudioClip startAddPointsEffect;
    public AudioClip waveAudioProgressBar;
    public AudioClip reduceCoinsAudio;
    public AudioClip startChallengeAudio;

    // Background Audio///
    public GameObject musicManager;
    public Toggle soundSetting;
    public Toggle musicSetting;

    //////// In App Purchase Script
    public GameObject _inAppPurchase;

    public Sprite normalCard;
    public Sprite starCard;

    /// <summary>
    /// Full-screen blocker switched on during scene changes and challenge round changes.
    /// </summary>
    public GameObject clickOff;

    /// <summary>
    /// Loading overlays toggled by LoadingPanel and LoadingTopPanel.
    /// </summary>
    public GameObject loadingDisplayPanel;
    public GameObject loadingDisplayPanelB;

    public ItemScript pauseMenu;
    public ItemScript challengeButton;

    /// <summary>
    /// Countdown button of the hint discount offer, driven by HintOfferSetup and HintOfferUpdate.
    /// </summary>
    public ItemScript hintOffer;
    public GameObject newUpdateButton;

    //// Instance

    public static GameManager _interface;

    /// <summary>
    /// True when the player replays a level behind the furthest saved one. Star coins and the
    /// chapter-end screen are then skipped.
    /// </summary>
    private bool previousLevels;

    public Text lastVersionText;
    /// <summary>
    /// Challenge save data. The top-level fields are what gets stored, and mst holds the working
    /// copy (see LoadChallengeData and SaveChallengeData).
    /// </summary>
    private chstore cht_store;
    /// <summary>
    /// Stack of open windows: EscapeManager closes the last entry on each Escape press.
    /// </summary>
    public List<GameObject> escapeList = new List<GameObject>();

    public List<int> escapeListx = new List<int>();
    /// <summary>
    /// Word sent to the dictionary lookup by ConnectToServer and shown by ConnectedToServer.
    /// </summary>
    public string findMainWx = string.Empty;

    public ItemScript naitveAdsPanel;
    public ItemScript naitveAds2Panel;
    public ItemScript televisionButton;
    public GameObject naitveAdsPanelRoot;
    public float pitchEffect = 0f;

    /// <summary>
    /// Set by GoToChapterMenu before returning to the menu. It is static so the menu's Start can
    /// open the chapter list after the scene load.
    /// </summary>
    private static bool displayChapters;

    private GameObject[] pointCurve;
    /// <summary>
    /// Hint discount offer. When it is null or ended, hintCoins charges the full price.
    /// </summary>
    public static storeT offer_store;

    /// <summary>
    /// Set when the offer type is "noti"; it decides whether the offer button is shown.
    /// </summary>
    public static bool hint_show_timer;
    private DateTime hOfferDate;

    /// <summary>
    /// Countdown to the offer's end; HintOfferUpdate writes it into the button each frame.
    /// </summary>
    private chtime hint_offer_Time;

    /// <summary>
    /// Counts level transitions toward the next fullscreen ad. It is static so it keeps counting
    /// across scene reloads.
    /// </summary>
    private static int fu_adCounter = 0; // Full Ad Counter
    /// <summary>
    /// Total level below which Awake tells MobileAds to keep banners closed.
    /// </summary>
    public static int startupNewBanner = 55;
    public static int fu_admax = 3; // Full Ad Max Counter

    /// <summary>
    /// Static marker that the last scene was a level. The menu's Start then drops the old native ad
    /// and requests a new one.
    /// </summary>
    private static bool nativeAdManager = false;
    /// <summary>
    /// False while the menu native panel still has to be filled from MobileAds.nativeAd. AdsUpdate
    /// sets it once the panel is filled.
    /// </summary>
    private bool nativeBannerLoad = false;
    /// <summary>
    /// Challenge round: 2 is the first half with the last letter held back, and 3 (set by
    /// StartLastStepChallenge or Cht_Timeout) is the second half and the final tally.
    /// </summary>
    private int roundTimerID = 2;

    /// <summary>
    /// Makes SetupChallangeTimeDate create the timer only once per scene, so the second round keeps
    /// the running clock.
    /// </summary>
    private bool fixedChallengeTime;
    private chtime chal_time;

    // Try Decrypt For loading Words
    private Thread threadConnect;
    private string jsonData;
    /// <summary>
    /// Three result slots filled by the thread and read by ConnectedToServer.
    /// </summary>
    private string[] store_text;
    private bool finishLoadWords = false;
    public ItemScript dictionaryPanel;

    /// <summary>
    /// Points the current round can reach. In round 2 only words spellable from the visible letters
    /// count.
    /// </summary>
    private int maxFindPoints;
    /// <summary>
    /// Points from every word at least minLenNumber long, or from words at least endChallenge long
    /// after GetEndStepChallenge.
    /// </summary>
    private int maxFindPoints_Orginal;
    private int maxFindingEndStep;

    // ======================== GamePlay Scripts

    private WordLineScript[] allWordLines;
    /// <summary>
    /// One row per challenge special word, index-aligned with cht_store.mst.specials and
    /// hiddenWordCompleted.
    /// </summary>
    private WordLineScript[] sp_allWordLines;

    /// <summary>
    /// Adds a 0.4 s pause to CircleWordBuilder the first time the wheel is built after
    /// SetupFixeRowChallenge sets it.
    /// </summary>
    private bool challengeNewCard;

    /// <summary>
    /// The letter objects on the wheel, one per letter of the round's letter set; they are reused
    /// when the wheel is shuffled.
    /// </summary>
    private CircleWordScript[] circleWords;
    /// <summary>
    /// True while the pointer is still on letter colliders since the last selection change; it
    /// stops the same hover from adding letters every frame.
    /// </summary>
    private bool circleSelectActive = false;
    /// <summary>
    /// Letters in the current drag. It is also the next free slot in circleWordSelect and the index
    /// of the trailing curve point.
    /// </summary>
    private int circleSelectNumber = 0;
    /// <summary>
    /// Selected letters in drag order, 20 slots, allocated in SetupDataWords.
    /// </summary>
    private GameObject[] circleWordSelect;

    /// <summary>
    /// Set while the pointer is held. UnselectToCards only evaluates a word when it was set.
    /// </summary>
    private bool startClickToWords;
    /// <summary>
    /// True while the wheel is built or shuffled. Wheel input, Escape handling and another shuffle
    /// wait until it clears.
    /// </summary>
    private bool rearrangeCircleWord;
    private Vector3 currentCurvePos;
    /// <summary>
    /// Found words in the level; CheckingCompletedLevel ends the level when it reaches
    /// wordCompleted.Length.
    /// </summary>
    private int wordCounterCompleted;

    /// <summary>
    /// When set, Update skips all level input and also ExitUpdate, AdsUpdate and HintOfferUpdate.
    /// </summary>
    public bool completedLevelNow = false;
    /// <summary>
    /// Guard shared by NextMainLevels, NextPage and PreviousPage so only one scene change starts.
    /// </summary>
    private bool nextLevelStart;
    private bool nextLevelX;
    /// <summary>
    /// Set when the next chapter's asset is missing. The menu's Start then shows the new-levels
    /// message once.
    /// </summary>
    public static bool newLevelInWay;
    /// <summary>
    /// Keeps the update prompt in StartGame to once per run.
    /// </summary>
    private static bool cancelUpdate = false;
    /// <summary>
    /// Lets only one AddCoins run at a time. A call made while one runs returns at once, without
    /// adding its coins.
    /// </summary>
    private bool pauseToAddCoins;

    /// <summary>
    /// Gate shared by the daily bonus and the daily challenge popups so they do not open together.
    /// </summary>
    public bool pauseToOpenNewWindows = false;
    /// <summary>
    /// Opens the daily bonus without the date check. The next-bonus time and counters are then left
    /// unchanged.
    /// </summary>
    private bool fastChance = false;
    private bool openCollect = false;
    /// <summary>
    /// Experience number exposed to other scripts; not read here.
    /// </summary>
    public int xpNumber;

    /// <summary>
    /// Indices of level words found so far, saved under "fnw" plus fakeLevel.
    /// </summary>
    private List<int> normalWordAdd = new List<int>();
    /// <summary>
    /// Row index per bought hint letter, saved under "gwn" plus chapterLevelKey; a row appears once
    /// per letter revealed in it.
    /// </summary>
    private List<int> guessWordList = new List<int>();

    /// <summary>
    /// General modal flag. While it is set, wheel input is ignored, the guess nudge is skipped and
    /// Escape with no listed window does nothing.
    /// </summary>
    public bool openHiddenBookPanel;
    /// <summary>
    /// Indices of the level's hidden words found so far, saved under "fhw" plus chapterLevelKey.
    /// </summary>
    private List<int> hiddenWordAdd = new List<int>();
    /// <summary>
    /// Index of the first unfinished chapter in the chapter list, used to scroll it into view.
    /// </summary>
    private int currentChapterStop = -1;
    /// <summary>
    /// Index of a special word being collected; -1 when none.
    /// </summary>
    private int collectSpecialWordNumber = -1;

    /// <summary>
    /// Hidden words of every earlier level, filled by SetupHiddenWordsAsset, so finding one again
    /// is reported as already found.
    /// </summary>
    private List<string> hiddenList = new List<string>();

    /// <summary>
    /// Holds CheckingCompletedLevel at the rating prompt until RateTheGameRerp clears it.
    /// </summary>
    private bool watingForRating = false;
    private bool rateWaite = false;
    /// <summary>
    /// The chapter list is built once per scene; later openings only re-show and scroll it.
    /// </summary>
    private bool lastLoadedChapter;

    /// <summary>
    /// Pool of level buttons in the chapter view is allocated on the first OpenChapter.
    /// </summary>
    private bool levelIsBuild;

    /// <summary>
    /// True while the quit dialog is shown, so the next Escape closes the dialog instead of opening
    /// another.
    /// </summary>
    private bool escapeKey = false;
    /// <summary>
    /// Set after a purchase transaction id has been sent for checking.
    /// </summary>
    public bool setFailed = false;
    /// <summary>
    /// Makes Cht_SetupChallengeTime zero the score only on the first setup, so the second round
    /// keeps earlier points.
    /// </summary>
    private bool startOnceProcess = false;

    private bool challengeForceRoundFinished = false;
    /// <summary>
    /// Set when round 2 reaches its target; Cht_PointProsessUpdate then offers the extra round.
    /// </summary>
    private bool finishOneStepChallenge;
    /// <summary>
    /// Set when the whole challenge ends by target or timeout; Cht_PointProsessUpdate then runs the
    /// final tally.
    /// </summary>
    public bool finishAllStepChallenge = false;

    /// <summary>
    /// Length of the daily-challenge cycle in days, set in the menu's Awake.
    /// </summary>
    public static int max_challenge_days = 0;
    /// <summary>
    /// When set, a challenge replay costs no coins and the paid buttons are swapped for the free
    /// one.
    /// </summary>
    public static bool free_replay = false;

    /// <summary>
    /// Base day from which challenge day numbers are counted.
    /// </summary>
    private DateTime fixed_date;
    /// <summary>
    /// Static request to open the challenge window when the menu loads.
    /// </summary>
    public static bool displayChallengeStartup = false;

    /// <summary>
    /// The menu's special-word rows are built once per scene.
    /// </summary>
    private bool sp_lastopen = false;
    /// <summary>
    /// Words scored in the challenge since the last row cleanup in RowManager.
    /// </summary>
    private int counterRow;
    /// <summary>
    /// Lets only one Cht_PointProsessUpdate run at a time.
    /// </summary>
    private bool startPointProgress;
    /// <summary>
    /// Public switch that lets the challenge bar animate. It is cleared while point particles fly
    /// and must be set from outside to continue.
    /// </summary>
    public bool startUpdateProgress;
    /// <summary>
    /// Set by SetFastCompletedPoints to jump the final tally to its end.
    /// </summary>
    private bool fastCompletedPoints;
    /// <summary>
    /// Tells CircleWordBuilder to refresh existing letters before reusing them.
    /// </summary>
    private bool restartCircleWords;
    /// <summary>
    /// Unscaled time at the level's start, used by send_time_detail.
    /// </summary>
    private float first_time_store;

    /// <summary>
    /// Copies GameCenter.w_coins into the HUD counter and the shop panel; call it after any change
    /// to the coins.
    /// </summary>
    public void CoinsUpdate()
    {
        var coinsN = GameCenter.w_coins;
        coinsNumberText.text = coinsN.ToString();
        gameShopPanel.SetText(coinsN.ToString());
    }

    public void LoadingPanel(bool act)
    {
        loadingDisplayPanel.SetActive(act);
    }

    public void LoadingTopPanel(bool act)
    {
        loadingDisplayPanelB.SetActive(act);
    }

    /// <summary>
    /// Returns the last source in the array that is not playing. Returns null when every source is
    /// busy; PlaySounds then plays nothing.
    /// </summary>
    public AudioSource GetAudioSource()
    {
        AudioSource aSource = null;
        for (var i = 0; i < autoSelectSource.Length; i++)
        {
            if (autoSelectSource[i].isPlaying)
            {
                continue;
            }

            aSource = autoSelectSource[i];
        }

        return aSource;
    }

    /// <summary>
    /// Clears both native-ad flags so AdsUpdate fills the panels again on the next frames once
    /// MobileAds has ad objects. The menu panel stays hidden until then.
    /// </summary>
    public void LoadNativeAds()
    {
        MobileAds.mobile_ads.plus9Banner = false;
        nativeBannerLoad = false;
        nativeBannerLoad2 = false;
        if (naitveAdsPanel)
        {
            naitveAdsPanel.gameObject.SetActive(false);
        }

        if (televisionButton)
        {
            // Replays the TV button's show animation so the refreshed ad button is noticed.
            televisionButton.eventShow[0].GetComponent<Animator>().Play("ShowAdGameB");
        }
    }

    private void Awake()
    {
        // The pass lock and the saved challenge tags are set up before anything else in Awake can
        // read GameCenter.
        GameCenter.passLock = mpc.passLock;
        LoadChallengeTags();
        //### Package Name
        RateGame.AndroidClass.appPackageName = "com.evrevio.fandogh";
        RateGame.AndroidClass.gameDeveloperName = "plus9games";
        _interface = this;
        // Reuses the purchase object already in the scene under that name. Otherwise the prefab is
        // instantiated and renamed so later scenes find it by the same name.
        var inApp = GameObject.Find("_InAppPurchase");
        if (inApp == null)
        {
            inApp = Instantiate(_inAppPurchase);
            inApp.name = _inAppPurchase.name;
            _inAppPurchase = inApp;
        }
        else
        {
            _inAppPurchase = inApp;
        }

        if (MobileAds.mobile_ads)
        {
            // Banners stay closed for newer players. With startupNewBanner 55, a saved total of 30
            // levels sets onCloseBanners, and 60 clears it.
            var nStore = LoadJsonLevels();
            if (nStore.allLv < startupNewBanner)
            {
                MobileAds.mobile_ads.onCloseBanners = true;
            }
            else
            {
                MobileAds.mobile_ads.onCloseBanners = false;
            }

            MobileAds.mobile_ads.SetupNativeBanner(mainMenu);
        }

        MobileAds.mobile_ads.plus9Banner = false;
        //### Turn off fade Level
        if (StartupGame._startupGame)
        {
            StartupGame._startupGame.FadePage(false);
        }

        //###
        CoinsUpdate();
        //### Load level data!
        if (!mainMenu)
        {
            Debug.Log("GameCenter.challengeTimer: " + GameCenter.challengeTimer);
            // Challenge path: the saved total level is kept for thresholds, and the challenge
            // store picks chapterNumber and levelNumber instead of the saved progress.
            if (GameCenter.challengeTimer)
            {
                var st = LoadJsonLevels();
                fakeLevel = st.allLv;
                cht_store = new chstore();
                LoadChallengeData();
            }
            else
            {
                SetupLevel();
            }

            // Needs chapterNumber and levelNumber from either branch above, since it indexes the
            // level inside the loaded chapter.
            SetupDataWords();
            //Challenge Setup
            if (GameCenter.challengeTimer)
            {
                // The special-word flags are sized from the level's hidden-word count (0 when it
                // has none) after SetupDataWords has built hiddenWordCompleted. The store is then
                // read back through LoadChallengeData.
                var hd_words = 0;
                if (chapterWords.levels[levelNumber - 1].hiddenWord != null)
                {
                    hd_words = hiddenWordCompleted.Length;
                }

                cht_store.SpecialSetup(hd_words);
                LoadChallengeData();
            }

            // Delayed so the tutorial and feature panels open after the first frames of the scene.
            Invoke("StartupLevels", 0.375f);
            // The pause menu shows a different button set in the challenge.
            pauseMenu.eventHidden[0].SetActive(GameCenter.challengeTimer);
            pauseMenu.eventShow[1].SetActive(!GameCenter.challengeTimer);
        }
        else
        {
            // Menu path: the decrypt flag is published for later level scenes.
            GameCenter.tryDecrypt = tryDecrypt;
            //Big(Max) Challenge
            try
            {
                if (GameCenter.hiddenWordsArray != null)
                {
                    if (GameCenter.hiddenWordsArray.challenges > 0)
                    {
                        // Cycle length is ten days per challenge chapter, so 12 chapters give 120
                        // days. Without that data, or on any error reading it, 150 is used.
                        max_challenge_days = GameCenter.hiddenWordsArray.challenges * 10;
                    }
                    else
                    {
                        max_challenge_days = 150;
                    }
                }
                else
                {
                    max_challenge_days = 150;
                }
            }
            catch
            {
                max_challenge_days = 150;
            }
        }

        // Same reuse-by-name pattern as the purchase object, so music keeps one manager across
        // scenes.
        var banMusic = GameObject.Find("__MusicManager");
        if (banMusic == null)
        {
            banMusic = Instantiate(musicManager);
            banMusic.name = musicManager.name;
            musicManager = banMusic;
        }
        else
        {
            musicManager = banMusic;
        }

        //### *** Load Audio Settings
        LoadAudioStore();
        // The month text is computed once per run. In the editor the current Persian month and
        // year are written to Resources/MonthDate.txt; in a player build the "MonthDate" asset is
        // read.
        if (lastVersionText)
        {
            var wDate = checkigVersion;
            if (wDate == string.Empty)
            {
                if (Application.isEditor)
                {
                    var pathFixed = Application.dataPath + "/" + "Resources/MonthDate.txt";
                    wDate = PersianDateTime.Now.ToString("MMMM yyyy");
                    File.WriteAllText(pathFixed, wDate);
                }
                else
                {
                    var monthDate = GameCenter.GetRoots("MonthDate");
                    if (monthDate != null)
                    {
                        wDate = monthDate.text;
                    }
                }
            }

            checkigVersion = wDate;
            lastVersionText.text = "Version " + Application.version + "\n" + wDate;
        }

        if (televisionButton)
        {
            // Hidden until AdsUpdate has a second native ad to show.
            televisionButton.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        if (!mainMenu)
        {
            if (GameCenter.challengeTimer)
            {
                // Challenge rows go into the challenge panel; GenerateWordsInRows builds under
                // whatever mainAnswerPanel refers to.
                mainAnswerPanel = mainAnswerChallengePanel;
            }

            StartCoroutine(DailyBonusStartup());
            StartCoroutine(CircleWordBuilder());
            WriteWordEmpty();
            // Needs wordCompleted and mainWordText from Awake; it also restores saved finds and
            // hint letters.
            GenerateWordsInRows();
            StartCoroutine(HiddenWordUpdate());
            // Restores the list of found hidden words from saved data (skipped in the challenge).
            DisplayFindingWords();
            StartCoroutine(GuessWordEffect());
            if (!GameCenter.challengeTimer)
            {
                // Progress tags and analytics are sent only for normal levels; the challenge shows
                // its length help instead.
                var st = LoadJsonLevels();
                GameCenter.SendTag("Chapter", st.lastCh);
                GameCenter.SendTag("Level", st.lastLv);
                GameCenter.SendTag("CurrentLevel", fakeLevel);
                send_chappter_detail();
                // Delayed so the hidden-word asset list is read after the scene has started.
                Invoke("SetupHiddenWordsAsset", 0.25f);
                StartCoroutine(SetMessageNotification());
            }
            else
            {
                SetupHelpChallenge();
            }
        }
        else
        {
            // Set by GoToChapterMenu in the level scene before it returned here.
            if (displayChapters)
            {
                Invoke("ChapterManager", 0.15f);
            }

            var nStore = LoadJsonLevels();
            fakeLevel = nStore.allLv;
            StartCoroutine(DailyBonusStartup());
            // Set by NextMainLevels when the next chapter is not available.
            if (newLevelInWay)
            {
                newLevelInWay = false;
                Invoke("NewLevelMessage", 1.5f);
            }

            Invoke("OpenNotificationSetting", 0.1f);
            StartCoroutine(Menu_SetupDailyChallenge());
            if (MobileAds.mobile_ads)
            {
                StartCoroutine(MobileAds.mobile_ads.ServerMessageUpdate());
            }
        }

        NamaBanner(false);
        // Returning to the menu from a level drops the level's native ad and requests a fresh one,
        // either through the server banner or the ad network.
        if (mainMenu)
        {
            if (nativeAdManager)
            {
                nativeAdManager = false;
                nativeBannerLoad = false;
                naitveAdsPanel.gameObject.SetActive(false);
                MobileAds.nativeAd = null;
                if (MobileAds.mobile_ads.getBannerAdsEvent)
                {
                    StartCoroutine(MobileAds.mobile_ads.Plus9GamesBanner());
                }
                else
                {
                    MobileAds.mobile_ads.requestNativeBannerAd();
                }
            }
        }
        else
        {
            // Marks that a level scene ran, for the menu check above on the next load.
            if (!nativeAdManager)
            {
                nativeAdManager = true;
            }
        }

        // Stores the first launch time once; later launches find the key and keep it.
        var sDate = GameCenter.LoadGame("inDate", string.Empty);
        if (sDate == string.Empty)
        {
            GameCenter.SaveGame("inDate", DateTime.Now.ToString());
        }

        StartCoroutine(HintOfferSetup());
        //### endOffline Challege
        if (!mainMenu)
        {
            CurvedRender();
            start_store_time();
        }
        else
        {
            GameCenter.OnSendAnalyticsVersion();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!mainMenu)
        {
            // A finished level ignores input; the return also skips ExitUpdate, AdsUpdate and
            // HintOfferUpdate below.
            if (completedLevelNow)
            {
                return;
            }

            // Selection runs before the connect effect so the new last letter gets its curve point
            // in the same frame.
            UpdateCircleWordSelect();
            UpdateConnectWordEffect();
            if (startClickToWords)
            {
                // The trailing point (index circleSelectNumber) follows the pointer, so the line
                // runs from the last letter to the finger.
                if (circleSelectNumber > 0)
                {
                    CurveLineUpdate(circleSelectNumber, connsx.transform.position, true);
                }
            }

            HiddenWordsManager();
            ChallengeTimerUpdate();
        }

        ExitUpdate();
        AdsUpdate();
        HintOfferUpdate();
    }

    /// <summary>
    /// Creates one curve point per letter plus one for the pointer. A 7-letter set gives 8 points:
    /// 0 to 6 for letters and 7 for the trailing point when all 7 are selected.
    /// </summary>
    private void CurvedRender()
    {
        var maxCurved = mainWordText.Length + 1;
        pointCurve = new GameObject[maxCurved];
        for (var i = 0; i < maxCurved; i++)
        {
            pointCurve[i] = new GameObject("wordrender_" + (i + 1));
            pointCurve[i].AddComponent<CurvedLinePoint>();
            pointCurve[i].SetActive(false);
            pointCurve[i].transform.SetParent(curvedLine.transform);
            pointCurve[i].transform.localScale = Vector3.one;
            pointCurve[i].transform.position = Vector3.zero;
            pointCurve[i].transform.eulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Waits until MobileAds has loaded its message data, which is where offer_store comes from.
    /// </summary>
    public IEnumerator HintOfferSetup()
    {
        while (!MobileAds.mobile_ads.loadMessageData)
        {
            yield return new WaitForEndOfFrame();
        }

        if (offer_store == null)
        {
            yield break;
        }

        // offer_store.date is the offer's end. At or past it the offer is marked ended in memory
        // and hintCoins returns the full price.
        hOfferDate = StringToDateTime(offer_store.date);
        var actDate = DateTime.Compare(DateTime.Now, hOfferDate);
        Debug.Log("offer_store: " + actDate + " , " + JsonUtility.ToJson(offer_store));
        if (actDate >= 0)
        {
            offer_store.endTime = true;
            yield break;
        }

        if (offer_store.endTime)
        {
            yield break;
        }

        if (offer_store.type == "noti")
        {
            hint_show_timer = true;
        }

        Debug.Log("Hint Offer: " + offer_store.time + " , " + offer_store.count);
        // A zero duration or zero discount shows no countdown.
        if (offer_store.time <= 0 || offer_store.count <= 0 || hintOffer == null)
        {
            yield break;
        }

        // The end lies in the future here, so the difference is negative and Abs gives the seconds
        // left; an end 2 hours away gives 7200.
        var subs = DateTime.Now.Subtract(hOfferDate);
        var seconds = Mathf.Abs(Convert.ToInt32(subs.TotalSeconds));
        Debug.Log("seconds: " + seconds + " , " + hOfferDate + " , " + hint_show_timer);
        hintOffer.SetMainText(hintCoins.ToString());
        hintOffer.gameObject.SetActive(hint_show_timer);
        hint_offer_Time = new chtime(seconds, true);
        // Placeholder text until the first HintOfferUpdate writes the real countdown.
        hintOffer.SetText("59:59");
    }

    /// <summary>
    /// Runs each frame from Update. Once the countdown has timed out it does nothing, so
    /// HintOffer_Timeout starts only once.
    /// </summary>
    public void HintOfferUpdate()
    {
        if (hintOffer == null || hint_offer_Time == null)
        {
            return;
        }

        if (hint_offer_Time.timeout)
        {
            return;
        }

        hint_offer_Time.TextUpdate(hintOffer.textUI);
        if (hint_offer_Time.timeout)
        {
            StartCoroutine(HintOffer_Timeout());
        }
    }

    /// <summary>
    /// Saves the offer with endTime set, so after a restart hintCoins charges the full price and
    /// the button stays hidden.
    /// </summary>
    private IEnumerator HintOffer_Timeout()
    {
        yield return new WaitForEndOfFrame();
        offer_store.endTime = true;
        var sr_json = JsonUtility.ToJson(offer_store);
        GameCenter.SaveGame("offst", sr_json);
        hintOffer.SetMainText(hintCoins.ToString());
        hintOffer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the load flag of this scene's panel so AdsUpdate fills it again from the current ad
    /// object.
    /// </summary>
    public void Plus9GameBannerUpdate()
    {
        if (mainMenu)
        {
            nativeBannerLoad = false;
        }
        else
        {
            nativeBannerLoad2 = false;
        }
    }

    /// <summary>
    /// Starts true, so the level-scene panel is not filled until LoadNativeAds or
    /// Plus9GameBannerUpdate clears it.
    /// </summary>
    private bool nativeBannerLoad2 = true;

    /// <summary>
    /// Polled each frame. Each panel is filled once from its ad object, reported as shown, then
    /// latched by its flag until something clears it again.
    /// </summary>
    public void AdsUpdate()
    {
        if (!nativeBannerLoad)
        {
            if (MobileAds.mobile_ads && MobileAds.nativeAd != null)
            {
                var descTx = MobileAds.nativeAd.getDescription();
                var titleTx = MobileAds.nativeAd.getTitle();
                var linkTX = MobileAds.nativeAd.getCallToAction();
                var icTex = MobileAds.nativeAd.getIcon();
                // The ad icon texture becomes a sprite over its whole area with a centred pivot.
                var sprBanner = Sprite.Create(icTex,
                    new Rect(0, 0, icTex.width, icTex.height),
                    new Vector2(0.5f, 0.5f));
                if (naitveAdsPanel)
                {
                    naitveAdsPanel.SetText(descTx);
                    naitveAdsPanel.SetMainText2(titleTx);
                    naitveAdsPanel.SetMainText(linkTX);
                    naitveAdsPanel.orginalUI.sprite = sprBanner;
                }

                MobileAds.nativeAd.onShown();
                nativeBannerLoad = true;
                if (naitveAdsPanel && MobileAds.mobile_ads.onMenuNativeBanner)
                {
                    // Switching the panel off and on restarts its show animation with the new
                    // content.
                    naitveAdsPanel.gameObject.SetActive(false);
                    naitveAdsPanel.gameObject.SetActive(true);
                }
            }
        }

        if (!nativeBannerLoad2)
        {
            if (MobileAds.mobile_ads && MobileAds.nativeAd2 != null)
            {
                var titleTx = MobileAds.nativeAd2.getTitle();
                var descTx = MobileAds.nativeAd2.getDescription();
                var linkTX = MobileAds.nativeAd2.getCallToAction();
                var icTex = MobileAds.nativeAd2.getIcon();

                // The second ad needs both an icon and a landscape image; the icon fills two image
                // slots and the landscape image the third.
                var icTex2 = MobileAds.nativeAd2.getLandscapeBannerImage();
                var sprBanner = Sprite.Create(icTex,
                    new Rect(0, 0, icTex.width, icTex.height),
                    new Vector2(0.5f, 0.5f));

                var sprBanner_b = Sprite.Create(icTex2,
                    new Rect(0, 0, icTex2.width, icTex2.height),
                    new Vector2(0.5f, 0.5f));

                naitveAds2Panel.SetText(titleTx);
                naitveAds2Panel.SetMainText2(descTx);
                naitveAds2Panel.SetMainText(linkTX);
                naitveAds2Panel.orginalUI.sprite = sprBanner;
                naitveAds2Panel.warningUI.sprite = sprBanner;
                naitveAds2Panel.progressUI.sprite = sprBanner_b;

                MobileAds.nativeAd2.onShown();
                nativeBannerLoad2 = true;

                // Same off-and-on restart for the TV button that opens the second ad.
                televisionButton.gameObject.SetActive(false);
                televisionButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Writes the current ad into the menu panel even when there is none: with no ad, the texts and
    /// sprite are set to null. It then marks the panel loaded so AdsUpdate does not overwrite it.
    /// </summary>
    public void UpdateBanner()
    {
        string titleTx = null;
        string descTx = null;
        string linkTX = null;
        Texture2D icTex = null;
        Sprite sprBanner = null;
        if (MobileAds.nativeAd != null)
        {
            titleTx = MobileAds.nativeAd.getTitle();
            descTx = MobileAds.nativeAd.getDescription();
            linkTX = MobileAds.nativeAd.getCallToAction();
            icTex = MobileAds.nativeAd.getIcon();
            sprBanner = Sprite.Create(icTex,
                new Rect(0, 0, icTex.width, icTex.height),
                new Vector2(0.5f, 0.5f));
        }

        if (naitveAdsPanel)
        {
            naitveAdsPanel.SetText(descTx);
            naitveAdsPanel.SetMainText2(titleTx);
            naitveAdsPanel.SetMainText(linkTX);
            naitveAdsPanel.orginalUI.sprite = sprBanner;
        }

        nativeBannerLoad = true;
        if (naitveAdsPanel && MobileAds.mobile_ads.onMenuNativeBanner)
        {
            naitveAdsPanel.gameObject.SetActive(false);
            naitveAdsPanel.gameObject.SetActive(true);
        }
    }

    public void NamaBanner(bool act)
    {
        if (nativeBannerLoad2)
        {
            if (MobileAds.mobile_ads.onWindowsNativeBanner)
            {
            }
        }
    }

    /// <summary>
    /// Players who bought something and scenes with fullscreen ads or banners switched off do not
    /// count. Otherwise each call adds adco, and with fu_admax 3 every third level change shows one
    /// ad and resets the count.
    /// </summary>
    public void FullscreenBannerAdUpdate(int adco = 1)
    {
        if (InAppScript._inapp.GetGamePay())
        {
            return;
        }

        if (!MobileAds.mobile_ads.onLevelFullscreenBanner || MobileAds.mobile_ads.onCloseBanners)
        {
            return;
        }

        fu_adCounter += adco;
        if (fu_adCounter >= fu_admax)
        {
            fu_adCounter = 0;
            if (MobileAds.mobile_ads)
            {
                MobileAds.mobile_ads.FullscreenBannerAd();
            }
        }
    }

    public void OnNativeClick()
    {
        MobileAds.mobile_ads.OnBannerClick();
    }

    public void OnNativeClick2()
    {
        MobileAds.mobile_ads.OnBannerClick2();
    }

    /// <summary>
    /// Escape closes the most recently listed window. That window can name a replacement object to
    /// show, and can clear the modal flag through allClose.
    /// </summary>
    public void EscapeManager()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject escWindows = null;
            if (escapeList.Count > 0)
            {
                escWindows = escapeList[escapeList.Count - 1];
                escapeList.Remove(escWindows);
                escWindows.SetActive(false);
                if (escWindows.GetComponent<EscapeScipt>().customeEscape)
                {
                    escWindows.GetComponent<EscapeScipt>().customeEscape.SetActive(true);
                }

                if (escWindows.GetComponent<EscapeScipt>().allClose && openHiddenBookPanel)
                {
                    openHiddenBookPanel = false;
                }

                PlaySounds(GetComponent<AudioSource>(), chestButtonAudio);
                if (escWindows.GetComponent<EscapeScipt>().adsSupport)
                {
                    _interface.NamaBanner(false);
                }
            }
            else
            {
                // With no listed window, a modal panel blocks Escape. Otherwise the first press
                // opens the quit dialog (which sets escapeKey) and the next press closes it.
                if (openHiddenBookPanel)
                {
                    return;
                }

                if (!escapeKey)
                {
                    ExitApplication();
                }
                else
                {
                    if (escapeKey)
                    {
                        escapeKey = false;
                        MessageScript._message.CloseMessage();
                        if (escWindows && escWindows.GetComponent<EscapeScipt>().adsSupport)
                        {
                            _interface.NamaBanner(false);
                        }
                    }
                }
            }
        }
    }

    private int getRand(string wordCx)
    {
        var rchap = UnityEngine.Random.Range(0, 10000);
        if (wordCx.Length == 2)
        {
            rchap = UnityEngine.Random.Range(0, 10000);
        }

        if (wordCx.Length == 3)
        {
            rchap = UnityEngine.Random.Range(20001, 30000);
        }

        if (wordCx.Length == 4)
        {
            rchap = UnityEngine.Random.Range(40001, 100000);
        }

        if (wordCx.Length == 5)
        {
            rchap = UnityEngine.Random.Range(200001, 300000);
        }

        if (wordCx.Length == 6)
        {
            rchap = UnityEngine.Random.Range(400001, 500000);
        }

        if (wordCx.Length == 7)
        {
            rchap = UnityEngine.Random.Range(600001, 700000);
        }

        if (wordCx.Length == 8)
        {
            rchap = UnityEngine.Random.Range(800001, 900000);
        }

        if (wordCx.Length == 9)
        {
            rchap = UnityEngine.Random.Range(1000001, 1100000);
        }

        if (wordCx.Length == 10)
        {
            rchap = UnityEngine.Random.Range(1200001, 1300000);
        }

        return rchap;
    }

    /// <summary>
    /// Restores the challenge store. "{ }" is parsed when nothing is saved, giving a default
    /// chstore. The saved top-level fields are copied into the working copy mst, which gameplay
    /// edits, and the store then supplies chapterNumber and levelNumber.
    /// </summary>
    public void LoadChallengeData()
    {
        var ch_json = GameCenter.LoadGame("cht_name", "{ }");
        Debug.Log("Load Challenge: " + ch_json);
        cht_store = JsonUtility.FromJson<chstore>(ch_json);
        cht_store.mst.id = cht_store.id;
        cht_store.mst.len = cht_store.len;
        cht_store.mst.points = cht_store.points;
        cht_store.mst.max_points = cht_store.max_points;
        cht_store.mst.specials = cht_store.specials;
        cht_store.Restart();
        chapterNumber = cht_store.getChapter;
        levelNumber = cht_store.getLevel;
    }

    /// <summary>
    /// Mirror of LoadChallengeData: mst is copied back to the top-level fields, since those are
    /// what JsonUtility writes under "cht_name".
    /// </summary>
    public void SaveChallengeData()
    {
        cht_store.id = cht_store.mst.id;
        cht_store.len = cht_store.mst.len;
        cht_store.points = cht_store.mst.points;
        cht_store.max_points = cht_store.mst.max_points;
        cht_store.specials = cht_store.mst.specials;
        var ch_json = JsonUtility.ToJson(cht_store);
        Debug.Log("Save Challenge: " + ch_json);
        GameCenter.SaveGame("cht_name", ch_json);
        cht_store.Restart();
    }

    /// <summary>
    /// Static challenge-tutorial step. Values up to 0 mean no tutorial. The steps are: 1 returning
    /// to the menu, 2 show the challenge tutorial, 3 show the first tutorial panel, 4 the window
    /// waits for the start message, 5 the player accepted and the timer stays paused for the
    /// in-level tutorial.
    /// </summary>
    public static int cht_taturial_step = -1;

    /// <summary>
    /// Called when the in-level tutorial ends: it clears the step, closes the modal and then starts
    /// the paused timer.
    /// </summary>
    public void StartChallengeAfterTutorial()
    {
        cht_taturial_step = -1;
        CloseWindows(false);
        StartCoroutine(StartChallengeAfterTutorial_Dilay());
    }

    private IEnumerator StartChallengeAfterTutorial_Dilay()
    {
        // The timer resumes 0.55 s after the start sound, 1.15 s after the call.
        yield return new WaitForSeconds(0.6f);
        NewStepMessage("شروع نیمه اول");
        PlaySounds(GetAudioSource(), startChallengeAudio);
        yield return new WaitForSeconds(0.55f);
        chal_time.PauseTimer(false);
    }

    /// <summary>
    /// Runs at challenge start and again when the second round is built; SetupChallangeTimeDate
    /// creates the clock only the first time.
    /// </summary>
    public void ChallengeTimerSetup()
    {
        if (!GameCenter.challengeTimer)
        {
            return;
        }

        askFriendsButton.SetActive(true);
        specialWordsButton.SetActive(true);
        SetupFreeHint();
        challengeWordsUI.gameObject.SetActive(true);
        Cht_SetupChallengeTime();
        StartCoroutine(SetupChallangeTimeDate());
    }

    public IEnumerator SetupChallangeTimeDate()
    {
        if (fixedChallengeTime)
        {
            yield break;
        }

        fixedChallengeTime = true;
        // The challenge clock is built from max_challenge_timer (91) and paused right after its
        // first text update.
        chal_time = new chtime(max_challenge_timer, false);
        yield return new WaitForEndOfFrame();
        ChallengeTimerUpdate();
        chal_time.PauseTimer(true);
        yield return new WaitForSeconds(1.5f);
        // Step 0 or less starts the clock after 1.5 s. A pending tutorial shows panel 5 instead
        // and leaves the clock to StartChallengeAfterTutorial.
        if (cht_taturial_step <= 0)
        {
            chal_time.PauseTimer(false);
        }
        else
        {
            openHiddenBookPanel = true;
            tutorialsPanel[5].SetActive(true);
        }
    }

    /// <summary>
    /// Called every frame from Update; nothing happens before the clock exists. Once it times out,
    /// the timeout check stops further calls, so Cht_Timeout starts once.
    /// </summary>
    public void ChallengeTimerUpdate()
    {
        if (!fixedChallengeTime || chal_time.timeout)
        {
            return;
        }

        chal_time.TextUpdate(challengeWordsUI.textUI);
        if (chal_time.timeout)
        {
            StartCoroutine(Cht_Timeout());
        }
    }

    /// <summary>
    /// The web lookup runs on a background thread, and ConnectedToServer polls finishLoadWords on
    /// the main thread, where Unity UI may be touched.
    /// </summary>
    private void BuildWords()
    {
        finishLoadWords = false;
        dictionaryPanel.gameObject.SetActive(false);
        dictionaryPanel.SetText(string.Empty);
        threadConnect = new Thread(ConnectToServer);
        threadConnect.IsBackground = true;
        threadConnect.Start();
        Debug.Log("Start Serarch...");
        StartCoroutine(ConnectedToServer());
    }

    private IEnumerator ConnectedToServer()
    {
        while (!finishLoadWords)
        {
            yield return new WaitForEndOfFrame();
        }

        dictionaryPanel.SetText(findMainWx);
        // Shows the three result slots that the thread filled.
        for (var i = 0; i < 3; i++)
        {
            dictionaryPanel.SetExtraText(i, store_text[i]);
        }

        dictionaryPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Requests dictionary entries for findMainWx and parses them with SimpleJSON. Each result's
    /// source and text are appended to a slot of store_text. Any exception is only logged, and
    /// finishLoadWords is set afterwards in either case so the waiting coroutine ends.
    /// </summary>
    private void ConnectToServer()
    {
        try
        {
            store_text = new string[3];
            var request = WebRequest.Create(
                "http://api.vajehyab.com/v3/search?token=YOUR_VAJEHYAB_TOKEN&q=" + findMainWx + "&type=exact&filter=amid,moein,motaradef");
            var response = request.GetResponse();
            var stream = response.GetResponseStream();
            using (var reader = new StreamReader(stream))
            {
                jsonData = reader.ReadToEnd();
            }

            var parsedData = JSON.Parse(jsonData);
            Debug.Log(parsedData["response"]["status"].AsBool);
            Debug.Log(parsedData["response"]["code"].AsInt);
            Debug.Log(parsedData["meta"]["q"]);
            var nCounter = parsedData["data"]["results"].Count;
            Debug.Log(nCounter);
            for (var i = 0; i < nCounter; i++)
            {
                var src = (string) parsedData["data"]["results"][i]["source"];
                var txt = (string) parsedData["data"]["results"][i]["text"];
                store_text[i] += src + "\n" + txt;
            }

            var totalCounter = parsedData["data"]["num_found"].AsInt;
            if (totalCounter > 0)
            {
                Debug.Log("Word is Found..." + totalCounter);
            }

            Debug.Log(jsonData);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        Debug.Log("End Serarch...");
        finishLoadWords = true;
        threadConnect.Abort();
    }

    /// <summary>
    /// Builds a search link for the word; the string is returned, not opened.
    /// </summary>
    public string SearchWord(string str)
    {
        var link = "https://www.vajehyab.com/?q=" + str;
        return link;
    }

    /// <summary>
    /// Two endings: when GameCenter.push_new_update is set, the player is offered the update,
    /// otherwise a contact prompt. MessageRespond routes "EndGame_Update" to OpenAppCounter and
    /// "EndGame" to SendEmail.
    /// </summary>
    private void NewLevelMessage()
    {
        var mOption = new msgClass();
        if (GameCenter.push_new_update)
        {
            mOption.message_id = "EndGame_Update";
            mOption.title_text = "مراحل جدید";
            mOption.ok_button_text = "بله";
            mOption.cancel_button_text = "خیر";
            mOption.description_text = "نسخه جدید فندق با مراحل بیشتر عرضه شده.\nآیا نسخه جدید را دریافت میکنید؟";
        }
        else
        {
            mOption.message_id = "EndGame";
            mOption.title_text = "مراحل جدید";
            mOption.ok_button_text = "تماس";
            mOption.cancel_button_text = "باشه";
            mOption.description_text = "مراحل جدید بزودی به بازی اضافه خواهند شد.\nبا ما در تماس باشید.";
        }

        MessageScript._message.ShowNewMessage(mOption);
    }

    /// <summary>
    /// One-button confirmation that also shows the coins added.
    /// </summary>
    public void PurchaseCompletedMessage(int coins)
    {
        var mOption = new msgClass();
        mOption.cancel_button = false;
        mOption.coins_ui = true;

        mOption.message_id = "PurchaseCompleted";
        mOption.title_text = "خرید سکه";
        mOption.ok_button_text = "ادامه";
        mOption.description_text = "خرید سکه با موفقیت انجام شد.";
        mOption.coins_ui_text = "+" + coins;
        MessageScript._message.ShowNewMessage(mOption);
    }

    // Startup Levels
    public void SetupLevel()
    {
        LoadStartLevels();
    }

    /// <summary>
    /// Tutorial chain kept in PlayerPrefs "tut": 0 shows panel 0 on level 1; completing an early
    /// level sets 1; then 1 goes to 3 at level 3, 3 to 5 at level 5, 5 to 19 at level 19, 19 to 33
    /// at level 33 and 33 to 41 at level 41. tut is read once, so only one step can fire per start.
    /// With tut 3 at level 20, panel 2 shows and tut becomes 5, and panel 3 waits for the next
    /// level start.
    /// </summary>
    public void StartupLevels()
    {
        if (GameCenter.challengeTimer)
        {
            ChallengeTimerSetup();
            return;
        }

        var tut = PlayerPrefs.GetInt("tut", 0);
        Debug.Log("Tutorial: " + tut + " , " + fakeLevel);
        //#### 1 Tutorial
        if (fakeLevel == 1 && tut <= 0)
        {
            tutorialsPanel[0].SetActive(true);
            openHiddenBookPanel = true;
        }

        //#### 3 Tutorial
        if (fakeLevel >= 3 && tut == 1)
        {
            tutorialsPanel[1].SetActive(true);
            PlayerPrefs.SetInt("tut", 3);
            openHiddenBookPanel = true;
        }

        //#### 5 Level
        if (fakeLevel >= 5)
        {
            // The ask-a-friend button is available from level 5.
            askFriendsButton.SetActive(true);
        }

        SetupFreeHint();
        if (fakeLevel >= 5 && tut == 3)
        {
            tutorialsPanel[2].SetActive(true);
            PlayerPrefs.SetInt("tut", 5);
            openHiddenBookPanel = true;
        }

        // The hidden-word counter appears from level 19 on; it is hidden first so earlier levels
        // never show it.
        hiddenWordsUI.gameObject.SetActive(false);
        //#### 19 Level
        if (fakeLevel >= 19 && !GameCenter.challengeTimer)
        {
            hiddenWordsUI.gameObject.SetActive(true);
            if (tut == 5)
            {
                tutorialsPanel[3].SetActive(true);
                PlayerPrefs.SetInt("tut", 19);
                openHiddenBookPanel = true;
            }
        }

        //#### 33 Level
        if (fakeLevel >= 33 && !GameCenter.challengeTimer && tut == 19)
        {
            challengeTutorial.SetActive(true);
            PlayerPrefs.SetInt("tut", 33);
            openHiddenBookPanel = true;
        }

        if (fakeLevel >= videoProcessLevel)
        {
            var purcu = PlayerPrefs.GetInt("purcu", 0);
            // The video step also needs an available video ad and no purchase ("purcu" 0).
            if (tut == 33 && MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable && purcu <= 0)
            {
                tutorialsPanel[4].SetActive(true);
                PlayerPrefs.SetInt("tut", videoProcessLevel);
                openHiddenBookPanel = true;
            }
        }
    }

    /// <summary>
    /// From level 41 (videoProcessLevel), or past chapter 7, the free-hint buttons follow video-ad
    /// availability. The panel lookups are wrapped so a missing element does not stop the method.
    /// </summary>
    public void SetupFreeHint()
    {
        var st = LoadJsonLevels();
        if (fakeLevel >= videoProcessLevel || st.lastCh > 7)
        {
            if (freeHintsButton)
            {
                freeHintsButton.SetActive(MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable);
            }

            try
            {
                if (mainMenu)
                {
                    if (dailyChallenge_menu)
                    {
                        dailyChallenge_menu.orginalUI.gameObject.SetActive(
                            MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable);
                    }
                }
                else
                {
                    if (challengeCompletedPanel)
                    {
                        challengeCompletedPanel.eventHidden[7]
                            .SetActive(MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable);
                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Nudges the player with the guess animation in pairs: the first after 20 to 74 s
    /// (Random.Range excludes its int maximum), a second 4 to 5 s later, then 25 to 84 s between
    /// pairs.
    /// </summary>
    private IEnumerator GuessWordEffect()
    {
        yield return new WaitForEndOfFrame();
        var act = false;

        var rand = UnityEngine.Random.Range(20, 75);
        while (!act)
        {
            Debug.Log("Guess Effect Time: " + rand);
            yield return new WaitForSeconds(rand);
            GuessEffect();
            rand = UnityEngine.Random.Range(4, 6);
            yield return new WaitForSeconds(rand);
            rand = UnityEngine.Random.Range(25, 85);
            GuessEffect();
        }
    }

    /// <summary>
    /// Skipped while the level is finished or a modal panel is open.
    /// </summary>
    private void GuessEffect()
    {
        if (completedLevelNow || openHiddenBookPanel)
        {
            return;
        }

        guessWordEffect.enabled = true;
        guessWordEffect.CrossFade("GuessWord", 0.1f, 0, 0f);
        guessWordEffect.GetComponent<TimerScript>().obj_trans.SetActive(true);
    }

    private void SplitWord()
    {
        if (Application.isEditor)
        {
            if (splitWordTest == string.Empty)
            {
                splitWordTest = Clipboard;
                splitWordTest = splitWordTest.Replace(" ", string.Empty);
            }

            if (splitWordTest != string.Empty)
            {
                var allWords = string.Empty;
                var letterHelper = new ConsoleApplication.Program();
                for (int l = splitWordTest.Length, x = l; x > 1; x--)
                {
                    allWords += letterHelper.MainWord(splitWordTest, x, 20000, 20000);
                }

                File.WriteAllText("c:/totalWords.txt", allWords);
                splitWordTest = string.Empty;
                Debug.Log("Generate Split Word...");
            }
        }
    }

    public static string Clipboard
    {
        get => GUIUtility.systemCopyBuffer;
        set => GUIUtility.systemCopyBuffer = value;
    }

    public int getChapterLevel()
    {
        return 1;
    }

    /// <summary>
    /// Loads the chapter asset (the challenge asset in challenge mode), decrypts it when asked, and
    /// parses the level list. A missing asset sends the player back to the menu. circleWordSelect
    /// gets 20 slots, the most letters one drag can select.
    /// </summary>
    private void SetupDataWords()
    {
        circleWordSelect = new GameObject[20];
        TextAsset roChap;
        if (GameCenter.challengeTimer)
        {
            roChap = GameCenter.GetChallengeAssets(cht_store.getChapter);
        }
        else
        {
            roChap = GameCenter.GetAssets(chapterNumber);
        }

        if (roChap == null)
        {
            GoToMenu();
            return;
        }

        var roDecrypt = roChap.text;
        if (GameCenter.tryDecrypt)
        {
            roDecrypt = GameCenter.TryDecrypt_2V(roChap.text);
        }

        Debug.Log(roDecrypt);
        chapterWords = JsonUtility.FromJson<chapterM>(roDecrypt);
        mainWordText = chapterWords.levels[levelNumber - 1].mainWordText;
        // The last shuffle is saved under "stRand" so a reload keeps the same letter order. It is
        // reused only when GetDoubleCheck accepts it for this level's word: with main "STAR", a
        // saved "RATS" is kept and a saved "RAT" causes a reshuffle.
        var refRand = PlayerPrefs.GetString("stRand", string.Empty);
        var act = false;
        Debug.Log(mainWordText + " , " + refRand);
        if (refRand != string.Empty)
        {
            act = GetDoubleCheck(mainWordText, refRand);
        }

        // The challenge always reshuffles and never saves its order.
        if (GameCenter.challengeTimer)
        {
            act = false;
        }

        if (act)
        {
            mainWordText = refRand;
        }
        else
        {
            var letterHelper = new ConsoleApplication.Program();
            mainWordText = letterHelper.RandomStringMain(mainWordText);
            if (!GameCenter.challengeTimer)
            {
                PlayerPrefs.SetString("stRand", mainWordText);
            }
        }

        // Both flag arrays are sized from the level here, before GenerateWordsInRows fills them
        // from saved finds.
        wordCompleted = new bool[chapterWords.levels[levelNumber - 1].words.Length];
        if (chapterWords.levels[levelNumber - 1].hiddenWord != null)
        {
            hiddenWordCompleted = new bool[chapterWords.levels[levelNumber - 1].hiddenWord.Length];
        }
    }

    /// <summary>
    /// Accepts str_b as a reordering of str_a when the lengths match and each letter of str_a
    /// occurs somewhere in str_b. Letter counts are not compared.
    /// </summary>
    public bool GetDoubleCheck(string str_a, string str_b)
    {
        var act = true;
        if (str_a.Length != str_b.Length)
        {
            return false;
        }

        for (var i = 0; i < str_a.Length; i++)
        {
            var strSub = str_a.Substring(i, 1);
            if (!str_b.Contains(strSub))
            {
                act = false;
                break;
            }
        }

        if (!act)
        {
            return act;
        }

        for (var i = 0; i < str_a.Length; i++)
        {
            var strSub = str_a.Substring(i, 1);
            for (var x = 0; x < str_b.Length; x++)
            {
                var strSub2 = str_b.Substring(x, 1);
                if (strSub == strSub2)
                {
                    act = true;
                }
            }
        }

        return act;
    }

    private string GenerateVoucher(char[] keys, int lengthOfVoucher)
    {
        var random = new System.Random();
        return Enumerable
            .Range(1, lengthOfVoucher)
            .Select(k => keys[random.Next(0, keys.Length - 1)])
            .Aggregate(string.Empty, (e, c) => e + c);
    }

    /// <summary>
    /// Builds one row per level word with one empty cell per letter, restores saved finds and
    /// hints, and in the challenge works out which words score and the special-word rows. It
    /// depends on wordCompleted from SetupDataWords and on roundTimerID.
    /// </summary>
    private void GenerateWordsInRows()
    {
        maxFindPoints = 0;
        maxFindPoints_Orginal = 0;
        minLenNumber = 100;
        // Must run before the rows are built, so the loop below can mark saved finds.
        DisplayNormalFindingWords();
        var maxLines = chapterWords.levels[levelNumber - 1].words.Length;
        mainAnswerPanel.gameObject.SetActive(true);
        // The grid is sized from the letter-set length, not from the longest answer.
        SetupRows(maxLines, mainWordText.Length);
        var starsNumber = chapterWords.levels[levelNumber - 1].starsNumber;
        // "fcx" holds the level whose star coins were already paid. Replaying that level shows no
        // stars, so the coins are paid once.
        var fcx = PlayerPrefs.GetInt("fcx", -1);
        Debug.Log(fakeLevel + " , " + fcx);
        if (fakeLevel == fcx && fcx > 0)
        {
            starsNumber = 0;
        }

        var lastLenght = chapterWords.levels[levelNumber - 1].words[maxLines - 1].Length;
        Debug.Log("endLen: " + lastLenght);
        // Stars cannot exceed the last word's length: 6 stars on a 4-letter last word become 4,
        // and the level data is updated to match.
        if (starsNumber >= lastLenght)
        {
            starsNumber = lastLenght;
            chapterWords.levels[levelNumber - 1].starsNumber = starsNumber;
        }

        // Letters available this round. Round 2 drops the last letter, so "ABCDEFG" gives
        // "ABCDEF".
        var cht_str = GetchallengeTimerWords(mainWordText, roundTimerID);
        allWordsNumber = 0;
        allWordLines = new WordLineScript[maxLines];
        var fstLen = chapterWords.levels[levelNumber - 1].words[0].Length;
        for (var i = 0; i < maxLines; i++)
        {
            var lineRowF = Instantiate(mainRowLine);
            if (GameCenter.challengeTimer)
            {
                // Challenge rows start hidden; the challenge shows only found rows.
                lineRowF.SetActive(false);
            }
            else
            {
                lineRowF.SetActive(true);
            }

            lineRowF.name = "RowLine_0" + (i + 1);
            lineRowF.GetComponent<RectTransform>().SetParent(mainAnswerPanel);
            lineRowF.transform.localScale = Vector3.one;
            lineRowF.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            var totalWordsText = GetTotalStringWords(chapterWords.levels[levelNumber - 1].words[i]);
            var rowNums = chapterWords.levels[levelNumber - 1].words[i].Length;
            var randLines = new WordWriteText[rowNums];
            if (rowNums > maxLenNumber)
            {
                maxLenNumber = rowNums;
            }

            if (rowNums < minLenNumber)
            {
                minLenNumber = rowNums;
            }

            // The challenge replaces the length range with the round rules: startChallenge in the
            // first half and endChallenge in the second, never below the first word's length. The
            // maximum is the round's letter count.
            if (GameCenter.challengeTimer)
            {
                if (roundTimerID <= 2)
                {
                    minLenNumber = chapterWords.levels[levelNumber - 1].startChallenge;
                }
                else
                {
                    minLenNumber = chapterWords.levels[levelNumber - 1].endChallenge;
                }

                if (minLenNumber < fstLen)
                {
                    minLenNumber = fstLen;
                }

                maxLenNumber = cht_str.Length;
            }

            for (var x = 0; x < rowNums; x++)
            {
                allWordsNumber++;
                var currentLetter = Instantiate(mainWordRows.gameObject);
                currentLetter.SetActive(true);
                var letterCell = currentLetter.GetComponent<WordWriteText>();
                letterCell.mainText.text = string.Empty;
                letterCell.mainWord = totalWordsText[x].ToString();
                currentLetter.name = mainWordRows.gameObject.name + "_" + (x + 1);
                currentLetter.GetComponent<RectTransform>().SetParent(lineRowF.transform);
                currentLetter.transform.localScale = Vector3.one;
                currentLetter.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                randLines[x] = letterCell;
                // Only the last row carries star coins, and not when replaying: the whole row gets
                // the star card and its first starsNumber cells a coin mark.
                if (i == maxLines - 1)
                {
                    if (!previousLevels)
                    {
                        if (starsNumber > 0)
                        {
                            randLines[x].gameObject.GetComponent<Image>().sprite = starCard;
                            randLines[x].changeBackg = true;
                            if (x <= starsNumber - 1)
                            {
                                randLines[x].coinsStar.SetActive(true);
                            }
                        }
                    }
                }
            }

            var wordLine = lineRowF.GetComponent<WordLineScript>();
            if (i == maxLines - 1)
            {
                // UnselectToCards pays 5 coins per star when this row is found.
                wordLine.coinsStarsNumber = starsNumber;
            }

            wordLine.mainWord = chapterWords.levels[levelNumber - 1].words[i];
            wordLine.totalWords = randLines;
            allWordLines[i] = wordLine;

            //### Load Words Completed!!!
            if (wordCompleted.Length > 0)
            {
                if (wordCompleted[i])
                {
                    allWordLines[i].WriteLine();
                    wordCompleted[i] = true;
                    wordCounterCompleted++;
                    if (GameCenter.challengeTimer)
                    {
                        allWordLines[i].gameObject.SetActive(false);
                    }
                }
            }

            // Only words at least minLenNumber long score. In round 2 a word is reachable only if
            // each of its letters can be matched one-to-one with an unused round letter. With
            // round letters "ABCDE", "BAD" matches all three and counts, while "FAB" misses F and
            // neither scores nor takes hints.
            if (GameCenter.challengeTimer)
            {
                if (wordLine.mainWord.Length >= minLenNumber)
                {
                    maxFindPoints_Orginal += GetPointNumber(allWordLines[i].mainWord.Length);
                    if (roundTimerID <= 2)
                    {
                        var wordLetters = wordLine.mainWord.ToCharArray();
                        var wordLetterUsed = new bool[wordLetters.Length];
                        var roundLetters = cht_str.ToCharArray();
                        var roundLetterUsed = new bool[roundLetters.Length];
                        var matchedLetters = 0;
                        for (var x = 0; x < roundLetters.Length; x++)
                        {
                            for (var y = 0; y < wordLetters.Length; y++)
                            {
                                if (roundLetters[x] == wordLetters[y] && !wordLetterUsed[y] && !roundLetterUsed[x])
                                {
                                    matchedLetters++;
                                    wordLetterUsed[y] = true;
                                    roundLetterUsed[x] = true;
                                }
                            }

                            if (matchedLetters >= wordLetters.Length)
                            {
                                allWordLines[i].canChallengeDisaplay = true;
                                maxFindPoints += GetPointNumber(allWordLines[i].mainWord.Length);
                                break;
                            }
                        }
                    }
                    else
                    {
                        allWordLines[i].canChallengeDisaplay = true;
                    }
                }
            }
        }

        // In round 3 all letters are visible, so every qualifying word is reachable.
        if (GameCenter.challengeTimer)
        {
            if (roundTimerID > 2)
            {
                maxFindPoints = maxFindPoints_Orginal;
            }
        }

        Debug.Log("Points Number: " + maxFindPoints + " Orginal: " + maxFindPoints_Orginal);
        // Replays saved hint letters now that the rows exist.
        DisplayGuessWords();
        //### Hidden Words ### ###
        if (GameCenter.challengeTimer)
        {
            // Special words are built only in the first half; the second half keeps these rows.
            if (roundTimerID <= 2)
            {
                maxLines = chapterWords.levels[levelNumber - 1].hiddenWord.Length;

                sp_allWordLines = new WordLineScript[maxLines];
                allWordsNumber = 0;
                // The special-word flags are created when the store has none yet, sized to the
                // level's special words.
                if (cht_store.mst.specials.Length <= 0)
                {
                    if (maxLines > 0)
                    {
                        cht_store.SpecialSetup(maxLines);
                    }
                }

                for (var i = 0; i < maxLines; i++)
                {
                    var lineRowF = Instantiate(sp_mainRowLine.gameObject);
                    var totalWordsText = chapterWords.levels[levelNumber - 1].hiddenWord[i];
                    lineRowF.SetActive(true);

                    lineRowF.name = "RowLine_0" + (i + 1);
                    lineRowF.GetComponent<RectTransform>().SetParent(sp_parent);
                    lineRowF.transform.localScale = Vector3.one;
                    lineRowF.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                    var lineItem = lineRowF.GetComponent<ItemScript>();
                    var wordLine = lineRowF.GetComponent<WordLineScript>();
                    var specialCoins = GetSpecialCoins(totalWordsText.Length);
                    var is_show_finish = false;
                    if (cht_store.mst.specials != null)
                    {
                        is_show_finish = cht_store.mst.specials[i];
                    }

                    lineItem.SetText("+" + specialCoins);
                    // Each special row shows its coin value or a found mark from the store's
                    // flags.
                    lineItem.eventShow[0].SetActive(!is_show_finish);
                    lineItem.eventShow[1].SetActive(is_show_finish);

                    var totalWordsText_mx = GetTotalStringWords(totalWordsText);
                    var rowNums = totalWordsText.Length;
                    var randLines = new WordWriteText[rowNums];
                    for (var x = 0; x < rowNums; x++)
                    {
                        allWordsNumber++;
                        var currentLetter = Instantiate(sp_mainWordText.gameObject);
                        currentLetter.SetActive(true);

                        var letterCell = currentLetter.GetComponent<WordWriteText>();
                        letterCell.mainText.text = string.Empty;
                        letterCell.mainWord = totalWordsText_mx[x].ToString();
                        currentLetter.name = sp_mainWordText.gameObject.name + "_" + (x + 1);
                        currentLetter.GetComponent<RectTransform>().SetParent(lineRowF.transform);
                        currentLetter.transform.localScale = Vector3.one;
                        currentLetter.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                        randLines[x] = letterCell;
                    }

                    wordLine.mainWord = chapterWords.levels[levelNumber - 1].hiddenWord[i];
                    wordLine.totalWords = randLines;
                    sp_allWordLines[i] = wordLine;

                    //##### Active Special Word
                    if (is_show_finish)
                    {
                        wordLine.WriteLine();
                        hiddenWordCompleted[i] = true;
                    }
                }

                // The store's target is the second-half target: words at least endChallenge long
                // (GetEndStepChallenge), divided by reset_challenge and rounded down to tens. A
                // sum of 500 gives 500 / 1.65 = 303.0 and so 300. It is recomputed and saved
                // whenever the stored value differs.
                var maxPoints_a = GetMaxPointNumber_Ogrinal();
                if (cht_store.mst.max_points <= 0 || cht_store.mst.max_points != maxPoints_a)
                {
                    GetEndStepChallenge();
                    maxPoints_a = GetMaxPointNumber_Ogrinal();
                    cht_store.mst.max_points = maxPoints_a;
                    SaveChallengeData();
                }
            }
        }
    }

    /// <summary>
    /// Overwrites maxFindPoints_Orginal with the points of words at least endChallenge long, so
    /// callers must reread it through GetMaxPointNumber_Ogrinal.
    /// </summary>
    private void GetEndStepChallenge()
    {
        maxFindPoints_Orginal = 0;
        var maxLines = chapterWords.levels[levelNumber - 1].words.Length;
        var endLenght = chapterWords.levels[levelNumber - 1].endChallenge;
        for (var i = 0; i < maxLines; i++)
        {
            var wordX = chapterWords.levels[levelNumber - 1].words[i];
            var lenX = wordX.Length;
            if (lenX >= endLenght)
            {
                maxFindPoints_Orginal += GetPointNumber(lenX);
            }
        }

        Debug.Log(GetMaxPointNumber(maxFindPoints_Orginal) + " , " + endLenght);
    }

    /// <summary>
    /// Builds the second half: the old rows are destroyed and rebuilt with roundTimerID already set
    /// to 3, the help and score target are refreshed, and the clock, which keeps running from the
    /// first half, is unpaused 2 s later by ContinuePause.
    /// </summary>
    private IEnumerator SetupFixeRowChallenge()
    {
        CloseWindows();
        mainAnswerChallengePanel.gameObject.SetActive(false);
        if (GameCenter.challengeTimer)
        {
            for (var i = 0; i < allWordLines.Length; i++)
            {
                Destroy(allWordLines[i].gameObject);
            }

            allWordLines = null;
            mainAnswerChallengePanel.gameObject.SetActive(false);
            GenerateWordsInRows();
            counterRow = 0;
            SetupHelpChallenge();
            ChallengeTimerSetup();
            PlaySounds(GetComponent<AudioSource>(), rearrangeAudio);
            lastChallengePanelUI.progressUI.gameObject.SetActive(false);
            lastChallengePanelUI.gameObject.SetActive(false);
            restartCircleWords = false;
            challengeNewCard = true;
            openHiddenBookPanel = false;
            Invoke("ContinuePause", 2);
            if (clickOff)
            {
                clickOff.SetActive(false);
            }

            yield return new WaitForSeconds(1.0f);
            NewStepMessage("شروع نیمه دوم");
        }
    }

    /// <summary>
    /// Fills the "aaa" and "bbb" placeholders with the minimum and maximum length. Length badge i
    /// stands for length i + 2, so min 3 and max 6 show badges 1 to 4.
    /// </summary>
    public void SetupHelpChallenge()
    {
        mainAnswerChallengeHelpPanel.gameObject.SetActive(true);
        var tw = "کلمه هاي aaa تا bbb حرفي بساز و امتياز بگير!";
        tw = tw.Replace("aaa", minLenNumber.ToString());
        tw = tw.Replace("bbb", maxLenNumber.ToString());
        mainAnswerChallengeHelpPanel.SetText(tw);
        mainAnswerChallengeHelpPanel.eventHidden[0].SetActive(true);
        for (var i = 0; i < mainAnswerChallengeHelpPanel.eventShow.Length; i++)
        {
            mainAnswerChallengeHelpPanel.eventShow[i].SetActive(false);
            if (i >= minLenNumber - 2 && i <= maxLenNumber - 2)
            {
                mainAnswerChallengeHelpPanel.eventShow[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Picks cell sizes for the answer grid from the row count and letter-set length. The rules run
    /// in order, so a later match overrides an earlier one. The challenge uses fixed 30-unit cells.
    /// </summary>
    private void SetupRows(int maxLines, int maxWord)
    {
        Debug.Log("maxLines: " + maxLines + " , maxWord: " + maxWord);
        var childpanel = mainAnswerPanel.GetComponent<GridLayoutGroup>();
        var childrows = mainRowLine.GetComponent<GridLayoutGroup>();
        if (GameCenter.challengeTimer)
        {
            childrows.cellSize = new Vector2(30, 30);
            childrows.spacing = new Vector2(3, 0);
            return;
        }

        var scaleRow = 0;
        var scaleFixe = 0;
        var fixeLines = false;
        if (maxLines <= 4)
        {
            if (maxWord <= 6)
            {
                scaleRow = 60;
            }
            else
            {
                scaleRow = 70 - (maxWord - 5) * 10;
            }

            childpanel.cellSize = new Vector2(500, childpanel.cellSize.y);
            childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
            childpanel.constraint = GridLayoutGroup.Constraint.Flexible;
        }

        // Without a later match, 6 rows of a 5-letter set give 60 - 2 * 10 = 40. The next rule for
        // 4 to 5 letters then sets 35 with 2 columns, so cells are 35 and rows 45 high.
        if (maxLines >= 5)
        {
            if (maxWord <= 6)
            {
                scaleRow = 60 - (maxLines - 4) * 10;
            }
            else
            {
                scaleRow = 65 - (maxWord - 5) * 10;
            }
        }

        if (maxLines > 4 && maxLines <= 10)
        {
            if (maxWord >= 3 && maxWord <= 4)
            {
                scaleRow = 40;
                childpanel.spacing = new Vector2(-30, 0);
                childpanel.cellSize = new Vector2(220, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 2;
            }
        }

        if (maxLines > 4 && maxLines <= 12)
        {
            if (maxWord >= 4 && maxWord <= 5)
            {
                scaleRow = 35;
                childpanel.spacing = new Vector2(-15, 0);
                childpanel.cellSize = new Vector2(220, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 2;
            }
        }

        if (maxLines > 4 && maxLines <= 16)
        {
            if (maxWord >= 6 && maxWord <= 7)
            {
                scaleRow = 25;
                childpanel.spacing = new Vector2(-15, 0);
                childpanel.cellSize = new Vector2(220, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 2;
            }
        }

        if (maxLines > 6 && maxLines <= 8)
        {
            if (maxWord >= 6 && maxWord <= 10)
            {
                scaleRow = 25;
                childpanel.spacing = new Vector2(-15, 0);
                childpanel.cellSize = new Vector2(220, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 1;
            }
        }

        //######
        if (maxLines > 17 && maxLines <= 27)
        {
            if (maxWord == 6)
            {
                scaleRow = 20;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 3;
            }
        }

        if (maxLines > 16 && maxLines <= 20)
        {
            if (maxWord >= 6 && maxWord <= 9)
            {
                scaleRow = 20;
                childpanel.spacing = new Vector2(-15, 0);
                childpanel.cellSize = new Vector2(220, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 2;
            }
        }

        if (maxLines > 20 && maxLines <= 27)
        {
            if (maxWord == 6)
            {
                scaleRow = 20;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 3;
            }
        }

        //###### Scaled +7
        if (maxLines > 22 && maxLines <= 24)
        {
            if (maxWord >= 6 && maxWord <= 9)
            {
                scaleRow = 24;
                scaleFixe = 18;
                fixeLines = true;
                childpanel.spacing = new Vector2(25, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 2;
            }
        }

        if (maxLines > 24 && maxLines <= 36)
        {
            if (maxWord >= 6 && maxWord <= 9)
            {
                scaleRow = 24;
                scaleFixe = 18;
                fixeLines = true;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 3;
            }
        }

        if (maxLines > 22 && maxLines <= 33)
        {
            if (maxWord == 6)
            {
                scaleRow = 25;
                scaleFixe = 20;
                fixeLines = true;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                childpanel.constraintCount = 11;
            }
        }

        if (maxLines == 22)
        {
            if (maxWord >= 7)
            {
                scaleRow = 27;
                scaleFixe = 20;
                fixeLines = true;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(200, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                childpanel.constraintCount = 11;
            }
        }

        if (maxLines >= 25)
        {
            if (maxWord >= 7)
            {
                scaleRow = 22;
                scaleFixe = 15;
                fixeLines = true;
                childpanel.spacing = new Vector2(0, 0);
                childpanel.cellSize = new Vector2(130, childpanel.cellSize.y);
                childpanel.startAxis = GridLayoutGroup.Axis.Vertical;
                childpanel.childAlignment = TextAnchor.MiddleCenter;
                childpanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                childpanel.constraintCount = 3;
            }
        }

        Debug.Log("scaleRow: " + scaleRow);
        // Layouts marked fixeLines use scaleRow as row height and scaleFixe as cell size. The rest
        // clamp to at least 20: 3 rows of an 8-letter set give 70 - 30 = 40, cells 40 and rows 50,
        // and 12 rows of a 3-letter set fall to -20, clamped to 20.
        if (fixeLines)
        {
            childpanel.cellSize = new Vector2(childpanel.cellSize.x, scaleRow);
            childrows.cellSize = new Vector2(scaleFixe, scaleFixe);
        }
        else
        {
            childpanel.cellSize = new Vector2(childpanel.cellSize.x, Math.Max(20, scaleRow) + 10);
            childrows.cellSize = new Vector2(Math.Max(20, scaleRow), Math.Max(20, scaleRow));
        }
    }

    /// <summary>
    /// One cell or wheel letter is made per char of the string.
    /// </summary>
    private char[] GetTotalStringWords(string strT)
    {
        var charWords = strT.ToCharArray();
        return charWords;
    }

    /// <summary>
    /// Drops the last 3 - step letters, with step clamped to 1..3: step 2 removes one letter and
    /// step 3 keeps all.
    /// </summary>
    private string GetchallengeTimerWords(string strT, int step)
    {
        step = Mathf.Clamp(step, 1, 3);
        strT = strT.Substring(0, strT.Length - (3 - step));
        return strT;
    }

    /// <summary>
    /// The letters GetchallengeTimerWords leaves out: the last letter for step 2, none for step 3.
    /// It is shown as the bonus letter and re-appended after a shuffle.
    /// </summary>
    private string GetchallengeTimerEndWords(string strT, int step)
    {
        step = Mathf.Clamp(step, 1, 3);
        strT = strT.Substring(strT.Length - (3 - step));
        return strT;
    }

    private string GetMainOrginalWord()
    {
        return chapterWords.levels[levelNumber - 1].mainWordText;
    }

    private void DestroyCircleWords()
    {
        if (circleWords == null)
        {
            return;
        }

        for (var i = 0; i < circleWords.Length; i++)
        {
            if (circleWords[i])
            {
                Destroy(circleWords[i].gameObject);
            }
        }

        circleWords = null;
    }

    /// <summary>
    /// Lays the letters out on a circle, letter i at 360 / len * i degrees, one every 0.175 s.
    /// Input stays blocked until 0.5 s after the last letter.
    /// </summary>
    public IEnumerator CircleWordBuilder()
    {
        // In the challenge the old letters are destroyed so the second half can build a wheel with
        // more letters.
        if (GameCenter.challengeTimer)
        {
            DestroyCircleWords();
        }

        rearrangeCircleWord = true;
        yield return new WaitForSeconds(0.5f);
        if (openHiddenBookPanel)
        {
            yield return new WaitForSeconds(1.0f);
        }

        if (GameCenter.challengeTimer)
        {
            if (roundTimerID <= 2)
            {
                if (cht_taturial_step <= 0)
                {
                    NewStepMessage("شروع نیمه اول");
                    PlaySounds(GetAudioSource(), startChallengeAudio);
                }
            }
        }

        if (challengeNewCard)
        {
            challengeNewCard = false;
            yield return new WaitForSeconds(0.4f);
        }

        var fakeWordText = GetchallengeTimerWords(mainWordText, roundTimerID);
        if (!GameCenter.challengeTimer)
        {
            fakeWordText = mainWordText;
        }

        var strNew = GetTotalStringWords(fakeWordText);
        var len = fakeWordText.Length;
        var maxRot = 360f / len;

        var maxRadios = 120;
        // Sets of 7 or more letters get a wider radius and a smaller parent. For 8 letters: 45
        // degrees each, extra -25, radius 150 + 15 + 8 - 25 = 148, scale 0.3 + 45 / 100 = 0.75.
        // For 12: 30 degrees, extra 60, radius 252, scale 0.35 + (30 - 10) / 100 = 0.55.
        if (maxRot < 60f)
        {
            var extra = 0;
            float sc_extra = 0.35f;
            if (len > 11)
            {
                extra = 60;
            }

            if (len > 6 && len < 10)
            {
                extra = -25;
                sc_extra = 0.3f;
            }

            maxRadios = 150 + Mathf.Abs((int) maxRot - 60) + len + extra;
            circleWordParent.localScale = new Vector3(sc_extra + (maxRot - Mathf.Max(0f, extra / 6f)) / 100f,
                sc_extra + (maxRot - Mathf.Max(0f, extra / 6f)) / 100f, 1);
        }

        if (circleWords == null)
        {
            circleWords = new CircleWordScript[len];
        }

        for (var i = 0; i < len; i++)
        {
            circleWordScript.cardRotate = maxRot * i;
            circleWordScript.wordRadios = maxRadios;
            if (restartCircleWords)
            {
                circleWords[i].RefreshButton();
            }

            circleWordScript.SetWord(strNew[i].ToString());
            GameObject circleWordClone = null;
            //### Build The Circle Words
            if (circleWords[i] == null)
            {
                circleWordClone = Instantiate(circleWordScript.gameObject);
            }
            else
            {
                circleWords[i].cardRotate = circleWordScript.cardRotate;
                circleWords[i].wordRadios = circleWordScript.wordRadios;
                circleWords[i].SetWord(strNew[i].ToString());
                circleWordClone = circleWords[i].gameObject;
            }

            circleWordClone.SetActive(true);
            circleWordClone.name = circleWordScript.gameObject.name + "_" + (i + 1);
            circleWordClone.GetComponent<RectTransform>().SetParent(circleWordParent);
            circleWordClone.transform.localScale = Vector3.one;
            circleWordClone.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            circleWords[i] = circleWordClone.GetComponent<CircleWordScript>();
            yield return new WaitForSeconds(0.175f);
        }

        //###
        yield return new WaitForSeconds(0.5f);
        rearrangeCircleWord = false;
    }

    /// <summary>
    /// Shuffle animation: the existing letter objects get their new letters one every 0.06 s. The
    /// wheel must already hold at least fakeWordText.Length letters.
    /// </summary>
    public IEnumerator CircleWordBuilder_Fast(string fakeWordText)
    {
        var strNew = GetTotalStringWords(fakeWordText);
        var len = fakeWordText.Length;

        var tileAudio = circleWords[0].GetComponent<AudioSource>();
        AudioPitch(tileAudio, 1.0f);
        PlaySounds(tileAudio, rearrangeAudio);
        for (var i = 0; i < len; i++)
        {
            circleWords[i].RefreshButton();
            circleWords[i].SetWord(strNew[i].ToString());
            yield return new WaitForSeconds(0.06f);
        }

        yield return new WaitForSeconds(0.375f);
        rearrangeCircleWord = false;
    }

    /// <summary>
    /// The clip and volume are always assigned. Playback happens only when sound effects are on.
    /// A null source (every pooled source busy) plays nothing.
    /// </summary>
    public void PlaySounds(AudioSource aSource, AudioClip aClip)
    {
        if (aSource == null)
        {
            return;
        }

        aSource.clip = aClip;
        aSource.volume = 0.65f;
        if (GameCenter.Audio.gameAudio)
        {
            aSource.Play();
        }
    }

    /// <summary>
    /// Like PlaySounds, but a source that is already playing keeps its current sound; the clip and
    /// volume are replaced either way.
    /// </summary>
    public void PlayFullSounds(AudioSource aSource, AudioClip aClip)
    {
        aSource.clip = aClip;
        aSource.volume = 0.65f;
        if (GameCenter.Audio.gameAudio && !aSource.isPlaying)
        {
            aSource.Play();
        }
    }

    /// <summary>
    /// Pitch is changed only while sound effects are on.
    /// </summary>
    public void AudioPitch(AudioSource aSource, float pitch)
    {
        if (GameCenter.Audio.gameAudio)
        {
            aSource.pitch = pitch;
        }
    }

    public void VolumeSounds(AudioSource aSource, float vol)
    {
        aSource.volume = vol;
    }

    /// <summary>
    /// Reads the held pointer each frame: a 60-unit ray on circleLayer finds a letter collider
    /// tagged "Words", whose Transfer points to the letter's root object.
    /// </summary>
    private void UpdateCircleWordSelect()
    {
        if (openHiddenBookPanel || rearrangeCircleWord)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            startClickToWords = true;
            var hit = new RaycastHit();
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var isHit = Physics.Raycast(ray, out hit, 60f, circleLayer);
            if (isHit)
            {
                if (hit.collider.tag == "Words")
                {
                    if (!circleSelectActive)
                    {
                        var getW = hit.collider.gameObject.GetComponent<Transfer>().trans_root;
                        if (getW != circleWordSelect[circleSelectNumber])
                        {
                            // A free letter is appended. Moving back onto the second-to-last
                            // selected letter removes the last one: with A, B, C selected,
                            // hovering B unselects C and leaves 2 letters.
                            if (!getW.GetComponent<CircleWordScript>().selectWord)
                            {
                                circleWordSelect[circleSelectNumber] = getW;
                                circleSelectNumber++;
                                circleSelectActive = true;
                                var circleWord = getW.GetComponent<CircleWordScript>();
                                circleWord.SelectButtonAnimation();
                                circleWord.lightRoot.SetActive(true);
                                circleWord.selectWord = true;
                                WriteWordUpdate(circleWord.GetWord());
                            }
                            else if (circleSelectNumber > 1 && getW == circleWordSelect[circleSelectNumber - 2])
                            {
                                var lastCircleWord = circleWordSelect[circleSelectNumber - 1].GetComponent<CircleWordScript>();
                                lastCircleWord.UnselectButton(true);
                                DeleteWordUpdate();
                                circleSelectActive = true;
                                circleWordSelect[circleSelectNumber - 1] = null;
                                pointCurve[circleSelectNumber].SetActive(false);
                                circleSelectNumber--;
                            }
                        }
                    }

                    curvedLine.SetActive(true);
                }
                else
                {
                    circleSelectActive = false;
                }
            }
            else
            {
                circleSelectActive = false;
            }

            // With no hit, the RaycastHit keeps its default point (the origin), and connsx moves
            // there.
            connsx.transform.position = hit.point;
        }
        else
        {
            // Release evaluates the drag.
            UnselectToCards();
        }
    }

    /// <summary>
    /// Checks the typed word on release, in order: too short, level words (new or repeat), hidden
    /// words of earlier levels, then this level's hidden or special words. It then rewards, saves
    /// and clears the drag state and line.
    /// </summary>
    public void UnselectToCards()
    {
        if (startClickToWords)
        {
            startClickToWords = false;
            var effectROw = false;
            var findHiddenWord = false;
            var getC = 0;
            var getV = new Vector3(0, 0, 0);
            var lastRow = -1;
            var lastHiddenRow = -1;
            var wordRepeat = false;
            var hiddenRepeat = false;
            if (circleSelectNumber > 0)
            {
                mainWriteText = mainWriteText.Replace(" ", string.Empty);
                // Words of 2 or more letters but below minLenNumber are refused with a message and
                // block all matching below; a single letter passes silently.
                if (mainWriteText.Length < minLenNumber && mainWriteText.Length > 1)
                {
                    AlarmMessage("باید بین " + minLenNumber + " تا " + maxLenNumber + " حرف وارد کنید!");
                    wordRepeat = true;
                }

                // A leading plain alef ('ا') is also tried as alef with madda ('آ'), and each
                // stored word is compared with its 'آ' turned into 'ا'. A stored "آب" therefore
                // accepts a typed "اب".
                var replace_alef = mainWriteText.Substring(0, 1);
                if (replace_alef == "ا")
                {
                    replace_alef = "آ" + mainWriteText.Substring(1);
                }

                for (var j = 0; j < chapterWords.levels[levelNumber - 1].words.Length; j++)
                {
                    if (wordRepeat)
                    {
                        continue;
                    }

                    var strWordNoneAlef = chapterWords.levels[levelNumber - 1].words[j];
                    strWordNoneAlef = strWordNoneAlef.Replace("آ", "ا");
                    if (mainWriteText == strWordNoneAlef || replace_alef == strWordNoneAlef)
                    {
                        // The first unfound matching word is taken. A match that is already found
                        // raises the repeat message and blocks the hidden-word checks.
                        if (!wordCompleted[j])
                        {
                            allWordLines[j].WriteLine();
                            getC = allWordLines[j].coinsStarsNumber;
                            if (getC > 0)
                            {
                                getV = allWordLines[j].totalWords[0].transform.position;
                            }

                            wordCompleted[j] = true;
                            wordCounterCompleted++;
                            effectROw = true;
                            lastRow = j;
                            break;
                        }

                        Debug.Log("In Kalame Ghablan peyda shode!");
                        AlarmMessage("این کلمه یکبار وارد شده!");
                        hiddenRepeat = true;
                    }
                }

                if (!effectROw && !wordRepeat && !hiddenRepeat)
                {
                    // Hidden words of earlier levels only produce the already-found message.
                    var non_act = CheckingHiddenWords(mainWriteText, replace_alef);
                    if (!non_act)
                    {
                        if (hiddenWordCompleted.Length > 0)
                        {
                            for (var i = 0; i < chapterWords.levels[levelNumber - 1].hiddenWord.Length; i++)
                            {
                                if (wordRepeat)
                                {
                                    continue;
                                }

                                var hiddenWordNoneAlef = chapterWords.levels[levelNumber - 1].hiddenWord[i];
                                var hiddenWordNoneAlef_b = hiddenWordNoneAlef.Replace("آ", "ا");
                                if (mainWriteText == hiddenWordNoneAlef_b || replace_alef == hiddenWordNoneAlef_b)
                                {
                                    if (!hiddenWordCompleted[i])
                                    {
                                        hiddenWordCompleted[i] = true;
                                        effectROw = true;
                                        findHiddenWord = true;
                                        lastHiddenRow = i;
                                        // The stored spelling (with its madda) replaces the typed
                                        // text so the found list shows it.
                                        mainWriteText = hiddenWordNoneAlef;
                                        break;
                                    }

                                    if (GameCenter.challengeTimer)
                                    {
                                        Debug.Log("In Kalame Vijeh Ghablan peyda shode!");
                                        AlarmMessage("این کلمه ویژه یکبار وارد شده!");
                                    }
                                    else
                                    {
                                        Debug.Log("In Kalame Makhfi Ghablan peyda shode!");
                                        AlarmMessage("این کلمه قبلا پیدا شده!");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("In Kalame Makhfi Ghablan peyda shode!...[Old Hidden]");
                        AlarmMessage("این کلمه قبلا پیدا شده!");
                    }
                }

                // Started for every release; it returns at once in the challenge or while words
                // remain.
                StartCoroutine(CheckingCompletedLevel());
                if (effectROw)
                {
                    if (findHiddenWord)
                    {
                        if (GameCenter.challengeTimer)
                        {
                            Debug.Log("***** ^_^ Awsome Find Special Word ^_^ *****");
                            StartCoroutine(SpecialWordUpdate(lastHiddenRow));
                        }
                        else
                        {
                            Debug.Log("***** ^_^ Awsome Find Hidden Word ^_^ *****");
                            HiddenWordsUpdate(mainWriteText, lastHiddenRow);
                        }
                    }
                    else
                    {
                        Debug.Log("***** ^_^ Awsome ^_^ *****");
                        var wordAudio = GetAudioSource();
                        if (completedLevelNow)
                        {
                            PlaySounds(wordAudio, skillSelectAudio);
                        }
                        else
                        {
                            PlaySounds(wordAudio, guessSelectAudio);
                        }

                        // Star coins are paid once per level, 5 per star, and "fcx" records the
                        // level so GenerateWordsInRows shows no stars on a replay.
                        if (getC > 0)
                        {
                            if (!previousLevels)
                            {
                                StartCoroutine(AddCoins(5 * getC, getV + new Vector3(4.5f, 0, 0), new Vector3(1, 1, 1),
                                    false));
                                PlayerPrefs.SetInt("fcx", fakeLevel);
                            }
                        }

                        SaveNormalWords(lastRow);
                        // The help popup goes after the first scored word, and AddPoints adds its
                        // length points.
                        if (GameCenter.challengeTimer)
                        {
                            mainAnswerChallengeHelpPanel.gameObject.SetActive(false);
                            mainAnswerChallengeHelpPanel.eventHidden[0].SetActive(false);
                            AddPoints(lastRow);
                        }
                    }
                }
                else
                {
                    if (mainWriteText.Length > 1)
                    {
                        var wordAudio = GetAudioSource();
                        PlaySounds(wordAudio, faliedSelectAudio);
                    }
                }
            }

            WriteWordEmpty();
            circleSelectNumber = 0;
            circleSelectActive = false;
            for (var x = 0; x < circleWordSelect.Length; x++)
            {
                if (circleWordSelect[x])
                {
                    var circleWord = circleWordSelect[x].GetComponent<CircleWordScript>();
                    circleWord.UnselectButton(false);
                }

                circleWordSelect[x] = null;
            }

            // After the last word, the wheel letters play their leave state.
            if (completedLevelNow && circleWords != null)
            {
                for (var x = 0; x < circleWords.Length; x++)
                {
                    circleWords[x].LeaveButton();
                }
            }

            var xlen = pointCurve.Length;
            for (var i = 0; i < xlen; i++)
            {
                pointCurve[i].SetActive(false);
            }

            lineRender.SetVertexCount(0);
            curvedLine.SetActive(false);
            pitchEffect = 0.0f;
        }
    }

    public void RefreshCircleWords()
    {
        RefreshCWLerp();
    }

    /// <summary>
    /// Shuffles the visible letters. In the challenge the held-back tail is kept at the end of
    /// mainWordText, so GetchallengeTimerEndWords still finds it. Outside it, the new order is
    /// saved for reloads.
    /// </summary>
    private void RefreshCWLerp()
    {
        if (rearrangeCircleWord || completedLevelNow)
        {
            return;
        }

        var fakeWordText = GetchallengeTimerWords(mainWordText, roundTimerID);
        if (!GameCenter.challengeTimer)
        {
            fakeWordText = mainWordText;
        }

        rearrangeCircleWord = true;
        var letterHelper = new ConsoleApplication.Program();
        fakeWordText = letterHelper.RandomStringMain(fakeWordText);
        if (GameCenter.challengeTimer)
        {
            mainWordText = fakeWordText + GetchallengeTimerEndWords(mainWordText, roundTimerID);
        }
        else
        {
            mainWordText = fakeWordText;
            PlayerPrefs.SetString("stRand", mainWordText);
        }

        StartCoroutine(CircleWordBuilder_Fast(fakeWordText));
    }

    /// <summary>
    /// Restores the found-word list. "fnwp" holds the level whose list was last written; when it
    /// differs, the current level's key is deleted first. A missing key parses "{}", leaves hw null
    /// and keeps the list unchanged.
    /// </summary>
    private void LoadNormalWordsFinding()
    {
        if (GameCenter.challengeTimer)
        {
            return;
        }

        var pastScore = PlayerPrefs.GetInt("fnwp", 0);
        if (pastScore != fakeLevel)
        {
            PlayerPrefs.DeleteKey("fnw" + fakeLevel);
        }

        var getStr = GameCenter.LoadGame("fnw" + fakeLevel, "{}");
        var store = JsonUtility.FromJson<osapp.HiddenWord>(getStr);
        if (store.hw == null)
        {
            return;
        }

        normalWordAdd.Clear();
        normalWordAdd = store.hw.ToList();
        Debug.Log("Loading Hidden Words.");
    }

    /// <summary>
    /// Appends in memory in all modes but saves only outside the challenge. The previous level's
    /// list is deleted when the level changes.
    /// </summary>
    private void SaveNornmalWordsFinding(int id)
    {
        normalWordAdd.Add(id);
        var foundList = new osapp.HiddenWord();
        foundList.hw = normalWordAdd.ToArray();
        var saveStr = JsonUtility.ToJson(foundList);
        if (GameCenter.challengeTimer)
        {
            return;
        }

        GameCenter.SaveGame("fnw" + fakeLevel, saveStr);
        var pastScore = PlayerPrefs.GetInt("fnwp", 0);
        if (pastScore != fakeLevel)
        {
            GameCenter.DeleteKey("fnw" + pastScore);
        }

        PlayerPrefs.SetInt("fnwp", fakeLevel);
        Debug.Log(saveStr);
    }

    /// <summary>
    /// Marks saved words as found before the rows are built. Indices past the end of this level's
    /// word list are dropped from the list.
    /// </summary>
    private void DisplayNormalFindingWords()
    {
        LoadNormalWordsFinding();
        var words_num = wordCompleted.Length - 1;
        for (var i = 0; i < normalWordAdd.Count; i++)
        {
            var id = normalWordAdd[i];
            if (id > words_num)
            {
                Debug.Log("+++ Word is not found: " + id);
                normalWordAdd.RemoveAt(i--);
                continue;
            }

            wordCompleted[id] = true;
        }
    }

    private void SaveNormalWords(int id)
    {
        SaveNornmalWordsFinding(id);
    }

    /// <summary>
    /// Switching the popup off and on restarts its animation, so repeated messages each show.
    /// </summary>
    public void AlarmMessage(string text)
    {
        alreadyWordAlarm.gameObject.SetActive(false);
        alreadyWordAlarm.gameObject.SetActive(true);
        alreadyWordAlarm.SetText(text);
    }

    public void NewStepMessage(string text)
    {
        startStepAlarm.gameObject.SetActive(false);
        startStepAlarm.gameObject.SetActive(true);
        startStepAlarm.SetText(text);
    }

    private void WriteWordUpdate(string strTx)
    {
        mainWriteText += strTx;
        WriteWordText.text = mainWriteText;
        WriteWordRoot.SetActive(true);
    }

    /// <summary>
    /// Removes the last typed character; each wheel letter adds one char, so backtracking one
    /// letter removes one.
    /// </summary>
    private void DeleteWordUpdate()
    {
        StopCoroutine("WriteWordEmpty");
        WriteWordText.color = Color.white;
        mainWriteText = mainWriteText.Substring(0, mainWriteText.Length - 1);
        WriteWordText.text = mainWriteText;
        WriteWordRoot.SetActive(true);
    }

    private void WriteWordEmpty()
    {
        mainWriteText = string.Empty;
        WriteWordText.text = string.Empty;
        WriteWordRoot.GetComponent<TextMaterial>().ScaleUpdate();
        WriteWordRoot.SetActive(false);
    }

    /// <summary>
    /// Indices past the last point are ignored. The -5 z offset puts the point in front of the
    /// letters.
    /// </summary>
    public void CurveLineUpdate(int id, Vector3 main_pos, bool act)
    {
        if (id >= pointCurve.Length)
        {
            return;
        }

        pointCurve[id].transform.position = main_pos + new Vector3(0, 0, -5);
        pointCurve[id].SetActive(act);
    }

    /// <summary>
    /// Keeps the curve point of the last selected letter on that letter.
    /// </summary>
    private void UpdateConnectWordEffect()
    {
        if (circleSelectNumber > 0)
        {
            var circleWord = circleWordSelect[circleSelectNumber - 1].GetComponent<CircleWordScript>();
            CurveLineUpdate(circleSelectNumber - 1, circleWord.mainWord.transform.position, true);
        }
    }

    /// <summary>
    /// Reveals the saved hint letters again after a reload. The key is chapter and level
    /// (chapterLevelKey).
    /// </summary>
    private void DisplayGuessWords()
    {
        // Each saved entry replays one SetDisplayConnectWord call on its row; a row saved twice
        // gets two calls.
        LoadGuessWord();
        var words_num = allWordLines.Length - 1;
        for (var i = 0; i < guessWordList.Count; i++)
        {
            var id = guessWordList[i];
            if (id > words_num)
            {
                Debug.Log("+++ Guess Word is not found: " + id);
                guessWordList.RemoveAt(i--);
                continue;
            }

            allWordLines[id].SetDisplayConnectWord();
        }
    }

    /// <summary>
    /// Hint letters are kept per chapter and level; the challenge keeps none.
    /// </summary>
    private void LoadGuessWord()
    {
        if (GameCenter.challengeTimer)
        {
            return;
        }

        var getStr = GameCenter.LoadGame("gwn" + chapterLevelKey, "{}");
        var store = JsonUtility.FromJson<osapp.HiddenWord>(getStr);
        if (store.hw == null)
        {
            return;
        }

        guessWordList.Clear();
        guessWordList = store.hw.ToList();
        Debug.Log("Loading Hidden Words.");
    }

    private void SaveGuessWord(int id)
    {
        guessWordList.Add(id);
        var foundList = new osapp.HiddenWord();
        foundList.hw = guessWordList.ToArray();
        var saveStr = JsonUtility.ToJson(foundList);
        if (!GameCenter.challengeTimer)
        {
            GameCenter.SaveGame("gwn" + chapterLevelKey, saveStr);
        }

        Debug.Log(saveStr);
    }

    /// <summary>
    /// Hint price: 120 coins, less the offer's percent while the offer runs. count 25 gives 120 *
    /// 75 / 100 = 90 in integer maths.
    /// </summary>
    public static int hintCoins
    {
        get
        {
            var hintp_coins = 120;
            if (offer_store == null)
            {
                return hintp_coins;
            }

            if (!offer_store.endTime)
            {
                hintp_coins = (hintp_coins * (100 - offer_store.count)) / 100;
            }

            return hintp_coins;
        }
    }

    /// <summary>
    /// Buys one letter. Without enough coins the shop opens. The challenge and normal play choose
    /// the row differently, and on success the coins are taken and the use is counted.
    /// </summary>
    public void DisplayAWord()
    {
        if (completedLevelNow)
        {
            return;
        }

        var hCoins = hintCoins;
        var guesSuccessed = false;
        var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
        if (GameCenter.w_coins < hCoins)
        {
            PlaySounds(coinsAuido, closeButtonSelectAudio);
            OpenShop();
            return;
        }

        bool swordComplted = false;
        if (GameCenter.challengeTimer)
        {
            // Challenge: the first unfound row that is spellable this round and whose last cell is
            // still hidden gets a letter. When that letter completes it, the row counts as found
            // and scores.
            var maxChar = -1;
            var wordTotal = allWordLines.Length;
            for (var i = 0; i < wordTotal; i++)
            {
                maxChar = allWordLines[i].totalWords.Length;
                if (!wordCompleted[i])
                {
                    if (!allWordLines[i].totalWords[maxChar - 1].displayWord)
                    {
                        if (allWordLines[i].canChallengeDisaplay)
                        {
                            guesSuccessed = allWordLines[i].SetDisplayConnectWord();
                            swordComplted = allWordLines[i].displayWordsCompleted;
                            if (swordComplted && !wordCompleted[i])
                            {
                                allWordLines[i].WriteLine();
                                wordCompleted[i] = true;
                                wordCounterCompleted++;
                                Debug.Log("***** ^_^ Awsome By Guess ^_^ *****");
                                var xCircle = circleWords[0].GetComponent<CircleWordScript>();
                                if (completedLevelNow)
                                {
                                    PlaySounds(xCircle.audioFx, skillSelectAudio);
                                }
                                else
                                {
                                    PlaySounds(xCircle.audioFx, guessSelectAudio);
                                }

                                SaveNormalWords(i);
                                AddPoints(i);
                            }

                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Normal play: scans letter by letter across all rows. Every word's first hidden
            // letter comes before any second letter. wordPanic stops the loop once every row and
            // letter position has been visited and nothing can be revealed.
            var wordTotal = allWordLines.Length;
            var wordNo = -1;
            var wordNumber = 0;
            // The scan visits letter 0 of rows 0, 1, 2 and so on, then letter 1 of each row. With
            // 5 rows and a longest word of 6 it gives up after 30 steps.
            var wordPanic = 0;
            while (!guesSuccessed)
            {
                wordNo++;
                if (wordNo >= wordTotal)
                {
                    wordNo = 0;
                    wordNumber++;
                }

                if (wordNumber < allWordLines[wordNo].totalWords.Length)
                {
                    if (!wordCompleted[wordNo])
                    {
                        if (!allWordLines[wordNo].totalWords[wordNumber].displayWord)
                        {
                            guesSuccessed = allWordLines[wordNo].SetDisplayConnectWord();
                            SaveGuessWord(wordNo);
                            break;
                        }
                    }
                }

                wordPanic++;
                if (wordPanic > wordTotal * maxLenNumber)
                {
                    break;
                }
            }
        }

        if (guesSuccessed)
        {
            var tempCoins_H = GameCenter.w_coins;
            tempCoins_H -= hCoins;
            // The balance cannot go below 0.
            if (tempCoins_H <= 0)
            {
                tempCoins_H = 0;
            }

            GameCenter.w_coins = tempCoins_H;
            // The coin-loss sound is skipped when the hint completed a word, since the word sound
            // already played.
            if (!swordComplted)
            {
                PlaySounds(coinsAuido, lessCoinsAudio);
            }

            // "glvl" counts hints over the game's lifetime for the analytics tag.
            var ghl = PlayerPrefs.GetInt("glvl", 0);
            ghl++;
            PlayerPrefs.SetInt("glvl", ghl);
            GameCenter.SendTag("UseTips", ghl);
            if (GameCenter.challengeTimer)
            {
                //### Hide Special Hint
                mainAnswerChallengeHelpPanel.gameObject.SetActive(false);
                mainAnswerChallengeHelpPanel.eventHidden[0].SetActive(false);
            }

            send_hint_detail();
        }
        else
        {
            PlaySounds(coinsAuido, faliedSelectAudio);
        }

        CoinsUpdate();
    }

    /// <summary>
    /// When all words are found: a chapter end (saved level at the chapter's last, not a replay)
    /// may first ask for a rating. The completion panel follows, and the saved position advances at
    /// once.
    /// </summary>
    private IEnumerator CheckingCompletedLevel()
    {
        if (GameCenter.challengeTimer)
        {
            yield break;
        }

        if (wordCounterCompleted >= wordCompleted.Length)
        {
            completedLevelNow = true;
            var chapID = 0;
            // chapID selects the sprite and panel: 0 for a level, 1 for a chapter.
            if (mainLevelNumber >= chapterWords.levels.Length && !previousLevels)
            {
                chapID = 1;
            }

            if (chapID == 0)
            {
                StartCoroutine(FinishNativeBanner());
            }

            yield return new WaitForSeconds(1.75f);
            var wRateOk = PlayerPrefs.GetInt("rateOk", 0);
            // Until the player has rated, each chapter end from chapter rateN (default 2) on shows
            // the prompt and raises rateN. Finishing chapter 2 with rateN 2 asks and stores 3.
            if (wRateOk <= 0 && chapID > 0)
            {
                //### Rate The Game!
                var rateNext = PlayerPrefs.GetInt("rateN", 2);
                Debug.Log("Rate Level: " + rateNext);
                if (chapterNumber >= rateNext)
                {
                    gameRatePanel.SetActive(true);
                    rateNext++;
                    watingForRating = true;
                }

                PlayerPrefs.SetInt("rateN", rateNext);
            }

            // Completing level 1 or 2 sets "tut" to 1 so the level-3 tutorial can follow.
            if (fakeLevel <= 2 && !previousLevels)
            {
                PlayerPrefs.SetInt("tut", 1);
            }

            // Waits for RateTheGameRerp to close the rating panel.
            while (watingForRating)
            {
                yield return new WaitForEndOfFrame();
            }

            completedImage.sprite = completedType[chapID];
            if (chapID <= 0)
            {
                levelCompletedButton.SetActive(true);
                chapterCompletedPanel.SetActive(false);
            }
            else
            {
                levelCompletedButton.SetActive(false);
                chapterCompletedPanel.SetActive(true);
                if (chapterNumber == 1)
                {
                    Invoke("TutorialOpenChest", 0.5f);
                }
            }

            completedPanel.SetActive(true);
            PlaySounds(completedAudio, victorySelectAudio);
            NextLevelUpdate();
        }
    }

    /// <summary>
    /// Clears the finished level's saved finds, hints, shuffle and star mark, then advances the
    /// saved position.
    /// </summary>
    private void NextLevelUpdate()
    {
        GameCenter.DeleteKey("fnw" + fakeLevel);
        GameCenter.DeleteKey("gwn" + chapterLevelKey);
        PlayerPrefs.DeleteKey("stRand");
        var fcx = PlayerPrefs.GetInt("fcx", -1);
        if (fakeLevel == fcx)
        {
            if (fcx > 0)
            {
                PlayerPrefs.DeleteKey("fcx");
            }
        }

        SaveNextLevels();
    }

    /// <summary>
    /// Level-end native ad. It is hidden when menu banners are off, banners are closed, the player
    /// paid, or the platform is not Android. Otherwise the ad is requested again, and the panel is
    /// refreshed every second while an ad object exists.
    /// </summary>
    private IEnumerator FinishNativeBanner()
    {
        if (!MobileAds.mobile_ads.onMenuNativeBanner || MobileAds.mobile_ads.onCloseBanners ||
            InAppScript._inapp.GetGamePay())
        {
            if (naitveAdsPanelRoot)
            {
                naitveAdsPanelRoot.SetActive(false);
            }

            yield break;
        }

        if (Application.platform != RuntimePlatform.Android)
        {
            if (naitveAdsPanelRoot)
            {
                naitveAdsPanelRoot.SetActive(false);
            }

            yield break;
        }

        yield return new WaitForSeconds(0.56f);
        var find_b = false;
        nativeBannerLoad = false;
        MobileAds.nativeAd = null;
        LoadNativeAds();
        MobileAds.mobile_ads.SetupNativeBanner(false);
        MobileAds.mobile_ads.requestNativeBannerAd();
        while (!find_b)
        {
            if (MobileAds.nativeAd != null)
            {
                AdsUpdate();
                yield return new WaitForSeconds(1.0f);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private void TutorialOpenChest()
    {
        tutorialOpenChest.SetActive(true);
    }

    /// <summary>
    /// Shares first and moves on 1.1 s later.
    /// </summary>
    public void NextLevelAndShared()
    {
        nextLevelX = true;
        StartCoroutine(NextLevelAndSharedLerp());
    }

    private IEnumerator NextLevelAndSharedLerp()
    {
        GameShared._gameshared.ShareGameFull_Chapter();
        yield return new WaitForSeconds(1.1f);
        NextMainLevels();
        nextLevelX = false;
    }

    /// <summary>
    /// SaveNextLevels has already advanced curCh. When that chapter's asset is missing, the game
    /// returns to the menu and shows the new-levels message; otherwise the scene reloads and the
    /// fullscreen ad counter advances.
    /// </summary>
    public void NextMainLevels()
    {
        if (nextLevelStart)
        {
            return;
        }

        nextLevelStart = true;
        openHiddenBookPanel = true;
        if (StartupGame._startupGame)
        {
            StartupGame._startupGame.FadePage(true);
        }

        var nStore = LoadJsonLevels();
        if (!GetChapterExist(nStore.curCh))
        {
            Invoke("PreviousPageLerp", 0.75f);
            newLevelInWay = true;
        }
        else
        {
            Invoke("NextLevelLerp", 0.75f);
            FullscreenBannerAdUpdate();
        }
    }

    private void NextLevelLerp()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// The update prompt is shown once per run before the game starts; the player's answer comes
    /// back through "StartGame_Update".
    /// </summary>
    public void StartGame()
    {
        if (GameCenter.push_new_update && !cancelUpdate)
        {
            NewUpdatePush();
        }
        else
        {
            StartGame_Push();
        }
    }

    public void NewUpdatePush()
    {
        var mOption = new msgClass();
        mOption.message_id = "StartGame_Update";
        mOption.title_text = "بروز رسانی جدید!";
        mOption.ok_button_text = "بله";
        mOption.cancel_button_text = "خیر";
        mOption.description_text = "نسخه جدید بازی با مراحل بیشتر عرضه شده\n آیا بروز می کنید؟";
        MessageScript._message.ShowNewMessage(mOption);
        cancelUpdate = true;
    }

    /// <summary>
    /// A saved chapter without an asset opens the chapter list instead of the level.
    /// </summary>
    private void StartGame_Push()
    {
        var nStore = LoadJsonLevels();
        if (!GetChapterExist(nStore.curCh))
        {
            ChapterManager();
        }
        else
        {
            NextPage();
        }
    }

    /// <summary>
    /// Fades and, after 0.75 s, loads the next build index, where the level scene is expected.
    /// </summary>
    public void NextPage()
    {
        if (nextLevelStart)
        {
            return;
        }

        nextLevelStart = true;
        openHiddenBookPanel = true;
        if (StartupGame._startupGame)
        {
            StartupGame._startupGame.FadePage(true);
        }

        if (clickOff)
        {
            clickOff.SetActive(true);
        }

        Invoke("NextPageLerp", 0.75f);
    }

    /// <summary>
    /// Coroutine form of NextPage: from the menu it loads the next build index, from a level it
    /// reloads the level.
    /// </summary>
    public IEnumerator NextPage(bool m_menu)
    {
        if (!nextLevelStart)
        {
            nextLevelStart = true;
            openHiddenBookPanel = true;
            if (clickOff)
            {
                clickOff.SetActive(true);
            }

            yield return new WaitForSeconds(1.0f);
            if (StartupGame._startupGame)
            {
                StartupGame._startupGame.FadePage(true);
            }

            if (m_menu)
            {
                Invoke("NextPageLerp", 0.75f);
            }
            else
            {
                Invoke("NextLevelLerp", 0.75f);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    private void NextPageLerp()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void PreviousPage()
    {
        if (nextLevelStart)
        {
            return;
        }

        nextLevelStart = true;
        openHiddenBookPanel = true;
        if (StartupGame._startupGame)
        {
            StartupGame._startupGame.FadePage(true);
        }

        Invoke("PreviousPageLerp", 0.75f);
    }

    private void PreviousPageLerp()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }

    public void OpenPackegesGift()
    {
    }

    /// <summary>
    /// Loads the previous build index asynchronously, without the fade.
    /// </summary>
    public void GoToMenu()
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex - 1);
    }

    /// <summary>
    /// Plays the chest animation; OpenChest swaps in the opened chest and pays coins 1.75 s later.
    /// </summary>
    public void OpenRandomChest(GameObject mainChest)
    {
        var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
        PlaySounds(coinsAuido, chestButtonAudio);
        mainChest.GetComponent<Animator>().CrossFade("OpenBox", 0.1f, 0, 0f);
        StartCoroutine(OpenChest(mainChest));
    }

    public void OpenRandomChestFast(GameObject mainChest)
    {
        var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
        PlaySounds(coinsAuido, chestButtonAudio);
        mainChestOpen.transform.position = mainChest.transform.position;
        mainChestOpen.SetActive(false);
        mainChestOpen.SetActive(true);
        var randCoins = addRandomCoins();
        StartCoroutine(AddCoins(randCoins, mainChestOpen.transform.position, new Vector3(1, 1, 1), true));
    }

    private IEnumerator OpenChest(GameObject mainChest)
    {
        yield return new WaitForSeconds(1.75f);
        mainChest.SetActive(false);
        mainChestOpen.transform.position = mainChest.transform.position;
        mainChestOpen.SetActive(false);
        mainChestOpen.SetActive(true);
        var randCoins = addRandomCoins();
        StartCoroutine(AddCoins(randCoins, mainChestOpen.transform.position, new Vector3(1, 1, 1), true));
        chapterCompletedReward.text = "+" + randCoins;
    }

    /// <summary>
    /// Chest coins by a roll of 1 to 99: 1-29 give 10-14, 30-34 give 30-54, 35-59 give 20-24, 60-69
    /// give 25-29, 70-71 give 40-104, 72-74 give 25-39, 75-99 give 15-19. Unity's int Range
    /// excludes its maximum.
    /// </summary>
    public int addRandomCoins()
    {
        var randCoins = UnityEngine.Random.Range(10, 15);
        var randP = UnityEngine.Random.Range(1, 100);
        if (randP >= 30 && randP < 35)
        {
            randCoins = UnityEngine.Random.Range(30, 55);
        }

        if (randP >= 35 && randP < 60)
        {
            randCoins = UnityEngine.Random.Range(20, 25);
        }

        if (randP >= 60 && randP < 70)
        {
            randCoins = UnityEngine.Random.Range(25, 30);
        }

        if (randP >= 70 && randP < 72)
        {
            randCoins = UnityEngine.Random.Range(40, 105);
        }

        if (randP >= 72 && randP < 75)
        {
            randCoins = UnityEngine.Random.Range(25, 40);
        }

        if (randP >= 75)
        {
            randCoins = UnityEngine.Random.Range(15, 20);
        }

        return randCoins;
    }

    /// <summary>
    /// Adds the coins to GameCenter.w_coins at once, then animates an icon to the counter. The fake
    /// counter is used when the HUD counter is hidden.
    /// </summary>
    public IEnumerator AddCoins(int aCoins, Vector3 newVec, Vector3 iconScale, bool addFake)
    {
        if (pauseToAddCoins)
        {
            yield break;
        }

        pauseToAddCoins = true;
        var old_coins = GameCenter.w_coins;
        GameCenter.w_coins += aCoins;
        AudioSource coinsAudio = null;
        if (coinsMain.activeSelf)
        {
            coinsAudio = coinsNumberText.gameObject.GetComponent<AudioSource>();
        }
        else
        {
            addFake = true;
            coinsAudio = coinsFake.textUI.gameObject.GetComponent<AudioSource>();
        }

        addCoinsEffect.transform.position = newVec;
        addCoinsEffect.orginalUI.transform.localScale = iconScale;
        addCoinsEffect.gameObject.SetActive(true);
        addCoinsEffect.gameObject.GetComponent<Animator>().enabled = false;
        addCoinsEffect.gameObject.GetComponent<Animator>().enabled = true;
        if (addFake)
        {
            coinsFake.gameObject.SetActive(false);
            coinsFake.gameObject.SetActive(true);
            coinsFake.SetText("" + old_coins);
        }

        PlaySounds(coinsAudio, collectCoinsAudio);
        addCoinsEffect.SetText("+" + aCoins);
        yield return new WaitForSeconds(0.75f);
        var reciveCoin = false;
        var fiStep = false;
        var neCoins = 0;
        addCoinsEffect.gameObject.GetComponent<Animator>().enabled = false;
        while (!reciveCoin)
        {
            addCoinsEffect.transform.position = Vector3.MoveTowards(addCoinsEffect.transform.position,
                coinsNumberText.transform.position, 70f * Time.deltaTime);
            var dist =
                Vector3.Distance(addCoinsEffect.transform.position, coinsNumberText.transform.position);
            if (dist < 0.25f && !fiStep)
            {
                addCoinsEffect.gameObject.SetActive(false);
                if (addFake)
                {
                    coinsFake.eventShow[0].gameObject.SetActive(true);
                    coinsFake.eventShow[0].GetComponent<ParticleSystem>().Play(true);
                }
                else
                {
                    coinsNumberEffect.gameObject.SetActive(true);
                    coinsNumberEffect.Play(true);
                }

                fiStep = true;
                PlaySounds(coinsAudio, addCoinsAudio);
            }

            if (fiStep)
            {
                // The count rises by 1 + aCoins / 20 per frame, so 45 coins step by 3 over 15
                // frames. The final text comes from w_coins in CoinsUpdate, so overshoot does not
                // stick.
                neCoins += 1 + (aCoins / 20);
                coinsNumberText.text = (old_coins + neCoins).ToString();
                if (addFake)
                {
                    coinsFake.SetText("" + (old_coins + neCoins));
                }

                if (neCoins >= aCoins)
                {
                    reciveCoin = true;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        var newCoins = GameCenter.w_coins;
        if (addFake)
        {
            coinsFake.SetText("" + newCoins);
        }

        CoinsUpdate();
        pauseToAddCoins = false;
        GameCenter.SendTag("Coins", newCoins);
    }

    /// <summary>
    /// Parses with the invariant culture. An empty or unreadable string gives DateTime.MinValue.
    /// </summary>
    public DateTime StringToDateTime(string lastTime)
    {
        var lastTimex = new DateTime();
        try
        {
            if (lastTime == string.Empty || lastTime == string.Empty)
            {
                return new DateTime();
            }

            lastTimex = DateTime.Parse(lastTime, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.Log("//////////////////// ERROR /////////////// " + lastTime + " \n" + e.Message);
        }

        return lastTimex;
    }

    /// <summary>
    /// Opens the daily bonus when the time saved under "dtr" has passed; players in chapters 1-2
    /// below level 8 are skipped. The gate flag is held while the panel is open so the challenge
    /// window waits.
    /// </summary>
    public IEnumerator DailyBonusStartup()
    {
        pauseToOpenNewWindows = true;
        yield return new WaitForSeconds(0.4f);
        var nStore = LoadJsonLevels();
        if (nStore.lastCh <= 2 && fakeLevel < 8)
        {
            pauseToOpenNewWindows = false;
            yield break;
        }

        // With no saved time the default is "now", which the string round trip makes no later than
        // now, so a first run gets the bonus unless the times are exactly equal.
        var loadDate = GameCenter.LoadGame("dtr", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
        var dtSave = StringToDateTime(loadDate);
        var actDate = DateTime.Compare(DateTime.Now, dtSave);
        Debug.Log("DateTime Compare: " + actDate);
        Debug.Log(DateTime.Now + " , " + dtSave);
        pauseToOpenNewWindows = false;
        if (actDate <= 0)
        {
            if (!fastChance)
            {
                yield break;
            }
        }

        pauseToOpenNewWindows = true;
        dailyBonusPanel.gameObject.SetActive(true);
        openHiddenBookPanel = true;
    }

    public void FastNewChance()
    {
        fastChance = true;
        dailyBonusPanel.gameObject.SetActive(true);
        openHiddenBookPanel = true;
    }

    /// <summary>
    /// Opens the picked chest; DailyBonusUpdateDelay pays and reschedules after the animation.
    /// </summary>
    public void DailyBonusUpdate(GameObject mainChest)
    {
        var db = mainChest.GetComponent<AudioSource>();
        PlaySounds(db, chestButtonAudio);
        db = dailyBonusPanel.orginalUI.gameObject.GetComponent<AudioSource>();
        PlaySounds(db, pointRewardAudio);
        dailyBonusPanel.eventShow[1].SetActive(false);
        mainChest.GetComponent<Animator>().CrossFade("OpenBox", 0.1f, 0, 0f);
        dailyBonusPanel.warningUI.gameObject.SetActive(true);
        StartCoroutine(DailyBonusUpdateDelay(mainChest));
    }

    private IEnumerator DailyBonusUpdateDelay(GameObject mainChest)
    {
        yield return new WaitForSeconds(1.5f);
        mainChest.SetActive(false);
        dailyBonusPanel.eventShow[0].transform.position = mainChest.transform.position;
        dailyBonusPanel.eventShow[0].SetActive(true);
        StartCoroutine(AddCoins(addRandomCoins(), dailyBonusPanel.eventShow[0].transform.position,
            new Vector3(1, 1, 1), true));
        var db_count = 0;
        // A normal bonus sets the next time to one day ahead, counts the day in "dbc" and
        // schedules a reminder notification for that time. A fastChance bonus changes none of
        // these.
        if (!fastChance)
        {
            var sysDate = DateTime.Now.AddDays(1);
            GameCenter.SaveGame("dtr", sysDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("dvt", 0);
            db_count = PlayerPrefs.GetInt("dbc", 0);
            db_count++;
            PlayerPrefs.SetInt("dbc", db_count);
            var msgNotification = "🎁 جایزه امروز را از دست نده!";
            if (GameControllerExample._notification)
            {
                GameControllerExample._notification.SendLocalNotification(msgNotification, sysDate);
            }
        }

        yield return new WaitForSeconds(1.0f);
        pauseToOpenNewWindows = false;
        yield return new WaitForSeconds(1.5f);
        openHiddenBookPanel = false;
        if (!fastChance)
        {
            GameCenter.SendTag("DailyBonus", db_count);
        }
    }

    /// <summary>
    /// Chapter and level concatenated, with "_" between them from chapter 10 on, so chapter 11
    /// level 2 and chapter 1 level 12 keep keys of their own while earlier chapters keep their
    /// saved keys. The saved hints and hidden words of a level are kept under it.
    /// </summary>
    private string chapterLevelKey => chapterNumber + (chapterNumber < 10 ? "" : "_") + levelNumber;

    /// <summary>
    /// Reads the level's found hidden words; a missing key leaves the list as it was.
    /// </summary>
    private void LoadHiddenWordsFinding()
    {
        osapp.HiddenWord store = null;
        var getStr = GameCenter.LoadGame("fhw" + chapterLevelKey, "{}");
        store = JsonUtility.FromJson<osapp.HiddenWord>(getStr);
        if (store.hw == null)
        {
            return;
        }

        hiddenWordAdd.Clear();
        hiddenWordAdd = store.hw.ToList();
        Debug.Log("Loading Hidden Words.");
    }

    private void SaveHiddenWordsFinding(int id)
    {
        hiddenWordAdd.Add(id);
        var foundList = new osapp.HiddenWord();
        foundList.hw = hiddenWordAdd.ToArray();
        var saveStr = JsonUtility.ToJson(foundList);
        GameCenter.SaveGame("fhw" + chapterLevelKey, saveStr);
        Debug.Log(saveStr);
    }

    /// <summary>
    /// Rebuilds the found hidden-word list from saved data and marks those words found.
    /// </summary>
    private void DisplayFindingWords()
    {
        if (GameCenter.challengeTimer)
        {
            return;
        }

        LoadHiddenWordsFinding();
        var words_num = hiddenWordCompleted.Length - 1;
        for (var i = 0; i < hiddenWordAdd.Count; i++)
        {
            var id = hiddenWordAdd[i];
            if (id > words_num)
            {
                Debug.Log("+++ Hidden Word is not found: " + id);
                hiddenWordAdd.Remove(i);
                continue;
            }

            var getWords = chapterWords.levels[levelNumber - 1].hiddenWord[id];
            AddNewFindingWords(getWords, id);
            hiddenWordCompleted[id] = true;
        }
    }

    /// <summary>
    /// The template's text is set before cloning, so the clone carries the word. The complete badge
    /// shows once every hidden word of the level is listed.
    /// </summary>
    private void AddNewFindingWords(string hWord, int wordID)
    {
        findingWordsPanel.SetText(hWord);
        var wordFX = Instantiate(findingWordsPanel.orginalUI.gameObject);
        wordFX.SetActive(true);
        wordFX.name = "WordFinding_" + wordID;
        wordFX.GetComponent<RectTransform>().SetParent(findingWordsPanel.eventHidden[0].transform);
        wordFX.transform.localScale = Vector3.one;
        wordFX.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        findingWordsPanel.eventShow[1].SetActive(false);
        if (hiddenWordAdd.Count >= hiddenWordCompleted.Length)
        {
            findingWordsPanel.eventShow[0].SetActive(true);
        }
    }

    //### Hidden World Save And Update

    public void HiddenWordsUpdate(string hWord, int wordID)
    {
        StartCoroutine(HiddenWordsUpdateLerp(hWord, WriteWordRoot.transform.position));
        SaveHiddenWordsFinding(wordID);
        AddNewFindingWords(hWord, wordID);
    }

    private IEnumerator HiddenWordsUpdateLerp(string hWord, Vector3 newVec)
    {
        yield return new WaitForEndOfFrame();
        var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
        PlaySounds(coinsAuido, hiddenBookAudio);
        var addHWord = hiddenWordsUI.eventShow[0];
        addHWord.transform.position = newVec;
        addHWord.SetActive(true);
        addHWord.GetComponent<Animator>().enabled = false;
        addHWord.GetComponent<Animator>().enabled = true;
        var reciveCoin = false;
        var fiStep = false;
        // The counters are updated before the animation; checkRew tells it to play the full-book
        // sound instead of the add sound.
        var checkRew = AddHideenWords();
        addHWord.GetComponent<Animator>().enabled = false;
        while (!reciveCoin)
        {
            addHWord.transform.position = Vector3.MoveTowards(addHWord.transform.position,
                hiddenWordsUI.orginalUI.transform.position, 30f * Time.deltaTime);
            var dist = Vector3.Distance(addHWord.transform.position, coinsNumberText.transform.position);
            if (dist < 9 && !fiStep)
            {
                addHWord.SetActive(false);
                fiStep = true;
                if (!checkRew)
                {
                    PlaySounds(hiddenWordsUI.gameObject.GetComponent<AudioSource>(), addToBookAudio);
                }
            }

            if (fiStep)
            {
                reciveCoin = true;
                hiddenWordsUI.eventShow[1].SetActive(false);
                hiddenWordsUI.eventShow[1].SetActive(true);
                hiddenWordsUI.eventShow[2].SetActive(true);
                hiddenWordsUI.SetMainText(hWord);
            }

            yield return new WaitForEndOfFrame();
        }

        if (checkRew)
        {
            PlaySounds(coinsAuido, fullHideenWordsAudio);
        }

        StartCoroutine(HiddenWordUpdate());
    }

    /// <summary>
    /// hiddenWordLevel fields: a is finds in the current tier, b the tier, c all finds. The reward
    /// flag "hwrew" is set once a reaches the tier's upgrade value, and it stays until collected.
    /// </summary>
    public bool AddHideenWords()
    {
        var getRew = false;
        var newHWordCounter = hiddenWordLevel;
        // GetUpgradeID builds the Upgrade from 5 * b and 5 * b * (b + 1) / 2; tier 3 gives 15 and
        // 30.
        var upgrade = GetUpgradeID(Mathf.Max(1, newHWordCounter.b));
        newHWordCounter.a += 1;
        newHWordCounter.c += 1;
        if (newHWordCounter.a >= upgrade.current)
        {
            getRew = true;
            PlayerPrefs.SetInt("hwrew", 1);
        }

        hiddenWordLevel = newHWordCounter;
        GameCenter.SendTag("WordLevel", newHWordCounter.b);
        GameCenter.SendTag("WordFinder", newHWordCounter.c);
        return getRew;
    }

    private void CollectRewardUpdate(bool rew)
    {
        hiddenWordsUI.orginalUI.gameObject.SetActive(!rew);
        hiddenWordsUI.buttonItem.gameObject.SetActive(rew);
        hiddenWordsPanel.eventShow[0].SetActive(!rew);
        hiddenWordsPanel.eventShow[1].SetActive(rew);
        hiddenWordsPanel.eventShow[2].SetActive(rew);
    }

    /// <summary>
    /// Shows a / max(5, 5 * b) (tier 3 gives a/15) with the tier reward and share bonus. When coins
    /// were just added, the reward badge is replayed.
    /// </summary>
    public IEnumerator HiddenWordUpdate(bool addCoins = false)
    {
        var newHWordCounter = hiddenWordLevel;
        var hwRew = PlayerPrefs.GetInt("hwrew", 0);
        var act = false;
        newHWordCounter.b = Mathf.Max(1, newHWordCounter.b);
        var maxH = Mathf.Max(5, newHWordCounter.b * 5);
        hiddenWordsUI.SetText(newHWordCounter.a + "/" + maxH);
        hiddenWordsPanel.SetText(newHWordCounter.a + "/" + maxH);
        var rewNum = GetCollectReward(newHWordCounter.b);
        Debug.Log(hwRew);
        if (!addCoins)
        {
            hiddenWordsPanel.SetMainText("+" + rewNum);
        }

        var rewNum_mx = GetShareCollectReward(rewNum);
        hiddenWordsPanel.SetMainText2("+" + rewNum_mx);
        var fillA = ((float) newHWordCounter.a / (float) maxH);
        hiddenWordsUI.progressSliderUI.value = fillA * 100f;
        hiddenWordsPanel.progressUI.fillAmount = fillA;
        yield return new WaitForEndOfFrame();
        if (hwRew > 0)
        {
            act = true;
        }

        CollectRewardUpdate(act);
        if (addCoins)
        {
            hiddenWordsPanel.eventHidden[0].SetActive(false);
            yield return new WaitForSeconds(1.25f);
            hiddenWordsPanel.eventHidden[0].GetComponent<Animator>().enabled = true;
            hiddenWordsPanel.eventHidden[0].SetActive(true);
            hiddenWordsPanel.SetMainText("+" + rewNum);
            yield return new WaitForSeconds(1.25f);
            hiddenWordsPanel.eventHidden[0].GetComponent<Animator>().enabled = false;
        }

        Debug.Log("Hidden Word: " + newHWordCounter.a + " , " + newHWordCounter.b + " , " + newHWordCounter.c);
    }

    public void CollectReward(bool byShare)
    {
        openCollect = true;
        StartCoroutine(CollectRewardLerp(byShare));
    }

    /// <summary>
    /// Pays the tier reward plus, when shared, the share bonus. Finds beyond the tier limit carry
    /// over, then the tier rises. Tier 3 pays 30, or 43 when shared.
    /// </summary>
    private IEnumerator CollectRewardLerp(bool byShare)
    {
        if (byShare)
        {
            GameShared._gameshared.ShareGameFull_Reward();
            yield return new WaitForSeconds(1.1f);
        }

        var rewNum = GetCollectReward();
        var addPos = (hiddenWordsPanel.eventHidden[0].transform.position + new Vector3(1.5f, 0, 0));
        if (byShare)
        {
            rewNum += GetShareCollectReward(rewNum);
            StartCoroutine(AddCoins(rewNum, addPos, new Vector3(1.45f, 1.45f, 1.45f), true));
        }
        else
        {
            StartCoroutine(AddCoins(rewNum, addPos, new Vector3(1.45f, 1.45f, 1.45f), true));
        }

        var nH = hiddenWordLevel;
        var maxH = Mathf.Max(5, nH.b * 5);
        var newStore = 0;
        if (nH.a > maxH)
        {
            newStore = nH.a - maxH;
        }

        // With maxH 15 and a 17, the new tier starts at 2.
        nH.a = newStore;
        nH.b += 1;
        hiddenWordLevel = nH;
        Debug.Log("Collect Your Reward is " + rewNum);
        PlayerPrefs.SetInt("hwrew", 0);
        StartCoroutine(HiddenWordUpdate(true));
        yield return new WaitForEndOfFrame();
        openCollect = false;
    }

    /// <summary>
    /// Tier 1 pays 10; tier b pays 6b + 13 rounded down to a multiple of 5, so tier 2 pays 25 and
    /// tier 4 pays 35.
    /// </summary>
    public int GetCollectReward()
    {
        var rew = 0;
        var getLv = hiddenWordLevel;
        getLv.b = Mathf.Max(1, getLv.b);
        if (getLv.b > 1)
        {
            rew = getLv.b * 6 + 13;
        }
        else
        {
            rew = 10;
        }

        rew = rew / 5 * 5;
        return rew;
    }

    public int GetCollectReward(int levelID)
    {
        var rew = 0;
        levelID = Mathf.Max(1, levelID);
        if (levelID > 1)
        {
            rew = levelID * 6 + 13;
        }
        else
        {
            rew = 10;
        }

        rew = rew / 5 * 5;
        return rew;
    }

    /// <summary>
    /// Share bonus is 45% of the coins, rounded down, at least 7: 10 coins give 4, raised to 7.
    /// </summary>
    public int GetShareCollectReward(int coins)
    {
        return Mathf.Max(7, (int) (coins * 0.45f));
    }

    private void HiddenWordsManager()
    {
    }

    private osapp.Upgrade GetUpgradeID(int upgradeID)
    {
        var plevel = ((5 * (upgradeID + 1) * upgradeID) / 2);
        var csv = 5 * upgradeID;
        return new osapp.Upgrade(csv, plevel);
    }

    /// <summary>
    /// Each get parses the saved JSON anew, so changes to the returned value persist only when
    /// assigned back through the setter.
    /// </summary>
    public osapp.Vector2 hiddenWordLevel
    {
        get
        {
            var getLevels = GameCenter.LoadGame("hwc", JsonUtility.ToJson(new osapp.Vector2(0, 0)));
            var nSave = JsonUtility.FromJson<osapp.Vector2>(getLevels);
            return nSave;
        }
        set => GameCenter.SaveGame("hwc", JsonUtility.ToJson(value));
    }

    public void OpenHiddenWords(bool openBook)
    {
        openHiddenBookPanel = openBook;
        if (openBook)
        {
            PlaySounds(GetComponent<AudioSource>(), openBookAudio);
        }
        else
        {
            var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
            PlaySounds(coinsAuido, chestButtonAudio);
        }
    }

    public void OpenHiddenWords()
    {
        PlaySounds(GetComponent<AudioSource>(), openBookAudio);
    }

    public void CloseWindows()
    {
        PlaySounds(GetComponent<AudioSource>(), chestButtonAudio);
    }

    /// <summary>
    /// Sets the modal flag; closing also releases the popup gate.
    /// </summary>
    public void CloseWindows(bool openBook)
    {
        openHiddenBookPanel = openBook;
        if (!openBook)
        {
            pauseToOpenNewWindows = false;
        }

        PlaySounds(GetComponent<AudioSource>(), chestButtonAudio);
    }

    public void OpenApp()
    {
        RateGame.AndroidClass.LaunchApp();
    }

    public void OpenAppCounter()
    {
        if (GameCenter.googleplay_support)
        {
            Application.OpenURL("https://goo.gl/NVpdBw");
        }
        else
        {
            Application.OpenURL("https://goo.gl/pHLfV2");
        }
    }

    /// <summary>
    /// Ignores clicks while one answer is being handled.
    /// </summary>
    public void RateTheGame(bool rateBool)
    {
        if (rateWaite)
        {
            return;
        }

        rateWaite = true;
        StartCoroutine(RateTheGameRerp(rateBool));
    }

    private IEnumerator RateTheGameRerp(bool rateBool)
    {
        yield return new WaitForEndOfFrame();
        if (rateBool)
        {
            // Only an accepted prompt sets "rateOk", which stops later prompts; a decline only
            // closes the panel. Either way watingForRating is cleared so CheckingCompletedLevel
            // goes on.
            RateGame.AndroidClass.LaunchComments();
            PlayerPrefs.SetInt("rateOk", 1);
            yield return new WaitForSeconds(0.5f);
        }

        watingForRating = false;
        gameRatePanel.SetActive(false);
        openHiddenBookPanel = false;
        CloseWindows();
        rateWaite = false;
    }

    /// <summary>
    /// The static flag tells the menu's Start to open the chapter list after the scene load.
    /// </summary>
    public void GoToChapterMenu()
    {
        displayChapters = true;
        PreviousPage();
    }

    public void ChapterManager()
    {
        displayChapters = false;
        StartCoroutine(ChapterManagerLerp());
    }

    /// <summary>
    /// Builds the chapter list once per scene, with rows 75 units tall, and scrolls to the first
    /// unfinished chapter; later calls only re-show and scroll.
    /// </summary>
    public IEnumerator ChapterManagerLerp()
    {
        chapterManager.mainRoot.SetActive(false);
        if (lastLoadedChapter)
        {
            chapterManager.chapterRoot.SetActive(true);
            chapterManager.content.anchoredPosition3D = new Vector3(chapterManager.content.anchoredPosition3D.x,
                Mathf.Max(0, (currentChapterStop - 1)) * 75, 0f);
            yield break;
        }

        chapterManager.loadingUI.SetActive(true);
        var nStore = LoadJsonLevels();
        var maxChapter = chapterManager.maxChapters;
        var maxSize = maxChapter * 75 + 25;
        var currentChapter = nStore.lastCh;
        var currentLevel = nStore.lastLv - 1;
        yield return new WaitForEndOfFrame();
        if (!Application.isEditor)
        {
            isWordCounter = false;
        }

        var currentAllLevel = 0;
        chapterManager.content.sizeDelta = new Vector2(0, maxSize);
        chapterManager.chapters = new ItemScript[maxChapter];
        var maxNormalWordCounter = 0;
        var maxHiddenWordCounter = 0;
        var roChap = GameCenter.GetRoots("allchapters");
        var roDecrypt = GameCenter.TryDecrypt_2V(roChap.text);
        // Per-chapter level counts come from the "allchapters" asset, always decrypted here.
        var roJson = JsonUtility.FromJson<chStr>(roDecrypt);
        maxChapter = roJson.levels.Length;
        for (var i = 0; i < maxChapter; i++)
        {
            var currentC = i + 1;
            //### Load PrefabUI Chapter
            chapterManager.chapters[i] =
                Instantiate(chapterManager.newChapter);
            chapterManager.chapters[i].gameObject.SetActive(true);
            chapterManager.chapters[i].name = "Chapter_" + (i + 1);
            chapterManager.chapters[i].itemID = currentC;
            FixParent(chapterManager.chapters[i].gameObject, chapterManager.content.transform);
            //### Get Max Levels
            var maxLevel = roJson.levels[i];
            var cuLevel = 0;
            // Chapters before the saved one are complete, the saved one shows lastLv - 1 finished,
            // and later ones are locked (-1). With counts 10, 12, 15 and saved chapter 2 level 5:
            // chapter 1 is complete, chapter 2 shows "5/12" and is the stop, chapter 3 is locked.
            if (currentC == currentChapter)
            {
                cuLevel = Mathf.Max(0, currentLevel);
            }

            if (currentC > currentChapter)
            {
                cuLevel = -1;
            }

            if (currentC < currentChapter)
            {
                cuLevel = maxLevel;
            }

            currentAllLevel += maxLevel;
            if (cuLevel >= 0)
            {
                chapterManager.chapters[i].SetText("فصل " + (currentC) + " - تا مرحله " + currentAllLevel);
                if (cuLevel < maxLevel)
                {
                    chapterManager.chapters[i].SetMainText((cuLevel + 1) + "/" + maxLevel);
                    currentChapterStop = i;
                    chapterManager.chapters[i].orginalUI.sprite = chapterManager.flagOff;
                }
                else
                {
                    chapterManager.chapters[i].eventShow[0].SetActive(true);
                    chapterManager.chapters[i].orginalUI.sprite = chapterManager.flagOn;
                    chapterManager.chapters[i].mainTextUI.gameObject.SetActive(false);
                }

                chapterManager.chapters[i].buttonItem.interactable = true;
            }
            else
            {
                chapterManager.chapters[i].SetText("فصل " + (currentC));
                chapterManager.chapters[i].SetMainText("-/-");
                chapterManager.chapters[i].buttonItem.interactable = false;
                chapterManager.chapters[i].orginalUI.sprite = chapterManager.flagOff;
            }

            // advID packs chapter, finished levels (-1 when locked), level count and the levels
            // before it; chapter 2 above gets (2, 4, 12, 10). OpenChapter reads it.
            chapterManager.chapters[i].advID = new Vector4(currentC, cuLevel, maxLevel, currentAllLevel - maxLevel);
            yield return new WaitForEndOfFrame();
        }

        maxSize = maxChapter * 75 + 25;
        chapterManager.content.sizeDelta = new Vector2(0, maxSize);
        if (currentChapterStop < 0)
        {
            currentChapterStop = maxChapter;
        }

        // Scrolls so the stop chapter sits one row below the top: stop index 4 gives 225.
        chapterManager.content.anchoredPosition3D = new Vector3(chapterManager.content.anchoredPosition3D.x,
            Mathf.Max(0, (currentChapterStop - 1)) * 75, 0f);
        lastLoadedChapter = true;
        chapterManager.loadingUI.SetActive(false);
        chapterManager.chapterRoot.SetActive(true);
        if (isWordCounter)
        {
            Debug.Log("All Words is [" + maxNormalWordCounter + "] and Hidden Words is [" + maxHiddenWordCounter + "]");
        }

        // Clears the saved letter order before a level can be picked from the list.
        PlayerPrefs.DeleteKey("stRand");
    }

    /// <summary>
    /// Shows the chapter's level buttons from a pool of 50. Finished levels get the restart icon,
    /// the next one the start icon, and later ones stay locked; the list scrolls to two rows above
    /// the next level.
    /// </summary>
    public void OpenChapter(ItemScript gItem)
    {
        var id = gItem.itemID - 1;
        var currentC = (int) gItem.advID.x;
        var currentCL = (int) gItem.advID.y;
        var maxCL = (int) gItem.advID.z;
        var maxLLL = (int) gItem.advID.w;
        var maxLevelSize = maxCL * 70 + 25;
        var mainMax = 50;
        var goMain = 0;
        chapterManager.levelChapterUI.gameObject.SetActive(true);
        chapterManager.levelChapterUI.eventShow[0].GetComponent<RectTransform>().sizeDelta =
            new Vector2(0, maxLevelSize);
        if (!levelIsBuild)
        {
            chapterManager.levels = new ItemScript[mainMax];
            levelIsBuild = true;
        }

        for (var i = 0; i < mainMax; i++)
        {
            if (chapterManager.levels[i])
            {
                chapterManager.levels[i].gameObject.SetActive(false);
            }
        }

        Debug.Log(maxCL);
        for (var j = 0; j < maxCL; j++)
        {
            if (chapterManager.levels[j] == null)
            {
                chapterManager.levels[j] =
                    Instantiate(chapterManager.levelChapterUI.eventShow[1].GetComponent<ItemScript>());
            }

            // Overall level number: the levels before the chapter plus the position, so level 3 of
            // a chapter after 10 levels is 13.
            var rlevID = maxLLL + (j + 1);
            chapterManager.levels[j].gameObject.SetActive(true);
            chapterManager.levels[j].name = "Level_" + rlevID;
            chapterManager.levels[j].itemID = rlevID;
            FixParent(chapterManager.levels[j].gameObject, chapterManager.levelChapterUI.eventShow[0].transform);
            chapterManager.levels[j].SetText("مرحله " + rlevID);
            if (j < currentCL)
            {
                chapterManager.levels[j].orginalUI.gameObject.SetActive(true);
                chapterManager.levels[j].buttonItem.interactable = true;
                chapterManager.levels[j].progressUI.sprite = chapterManager.restart;
            }
            else
            {
                chapterManager.levels[j].orginalUI.gameObject.SetActive(false);
                if (j == currentCL)
                {
                    chapterManager.levels[j].buttonItem.interactable = true;
                    chapterManager.levels[j].progressUI.sprite = chapterManager.start;
                    goMain = j;
                }
                else
                {
                    chapterManager.levels[j].buttonItem.interactable = false;
                    chapterManager.levels[j].progressUI.sprite = chapterManager.startOff;
                }
            }

            chapterManager.levels[j].advID = new Vector4(currentC, j + 1, maxCL, rlevID);
        }

        chapterManager.levelChapterUI.eventShow[0].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            chapterManager.levelChapterUI.eventShow[0].GetComponent<RectTransform>().anchoredPosition3D.x,
            Mathf.Max(0, (goMain - 2)) * 70, 0f);

        Debug.Log(gItem.advID + " , " + id);
    }

    /// <summary>
    /// advID is (chapter, level, count, overall number) from OpenChapter. The position is saved
    /// before the level scene loads.
    /// </summary>
    public void StartNewLevel(ItemScript gItem)
    {
        chapterNumber = (int) gItem.advID.x;
        levelNumber = (int) gItem.advID.y;
        fakeLevel = (int) gItem.advID.w;
        SaveLevels();
        NextPage();
    }

    public void FixParent(GameObject uiC, Transform parentUI)
    {
        uiC.transform.GetComponent<RectTransform>().SetParent(parentUI);
        uiC.transform.localEulerAngles = Vector3.zero;
        uiC.transform.localPosition = new Vector3(0, 0, 0);
        uiC.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Reads progress from "gjs"; with nothing saved, the fields keep the defaults of store.
    /// </summary>
    public store LoadJsonLevels()
    {
        var getLevels = GameCenter.LoadGame("gjs", "{ }");
        Debug.Log(getLevels);
        var nSave = JsonUtility.FromJson<store>(getLevels);
        return nSave;
    }

    /// <summary>
    /// The furthest position is raised only when both chapter and level are at or past it, so
    /// picking an earlier level leaves it alone. The highest overall level is kept in lalv. The
    /// challenge never writes progress.
    /// </summary>
    public void SaveLevels()
    {
        var nSave = LoadJsonLevels();
        if (chapterNumber >= nSave.lastCh && levelNumber >= nSave.lastLv)
        {
            nSave.lastCh = chapterNumber;
            nSave.lastLv = levelNumber;
        }

        nSave.curCh = chapterNumber;
        nSave.curLv = levelNumber;
        nSave.allLv = fakeLevel;
        if (fakeLevel > nSave.lalv)
        {
            nSave.lalv = fakeLevel;
        }

        var saveStr = JsonUtility.ToJson(nSave);
        if (!GameCenter.challengeTimer)
        {
            GameCenter.SaveGame("gjs", saveStr);
        }

        Debug.Log(saveStr);
    }

    /// <summary>
    /// At the frontier, both furthest and current advance: the last level of a 12-level chapter 2
    /// moves both to chapter 3 level 1. A replay moves only the current position. The overall count
    /// rises by one in either case.
    /// </summary>
    public void SaveNextLevels()
    {
        var nSave = LoadJsonLevels();
        if (nSave.curLv >= nSave.lastLv && nSave.curCh >= nSave.lastCh)
        {
            if (nSave.lastLv >= chapterWords.levels.Length)
            {
                nSave.lastCh++;
                nSave.curCh = nSave.lastCh;
                nSave.lastLv = 1;
                nSave.curLv = 1;
            }
            else
            {
                nSave.curLv++;
                nSave.lastLv = nSave.curLv;
            }
        }
        else
        {
            if (nSave.curLv >= chapterWords.levels.Length)
            {
                nSave.curCh++;
                nSave.curLv = 1;
            }
            else
            {
                nSave.curLv++;
            }
        }

        nSave.allLv++;
        if (nSave.allLv > nSave.lalv)
        {
            nSave.lalv = nSave.allLv;
        }

        var saveStr = JsonUtility.ToJson(nSave);
        if (!GameCenter.challengeTimer)
        {
            GameCenter.SaveGame("gjs", saveStr);
        }

        Debug.Log(saveStr);
        // Per-level hint and share counters start over.
        PlayerPrefs.SetInt("ghint", 0);
        PlayerPrefs.SetInt("share_lv", 0);
        send_time_detail();
    }

    /// <summary>
    /// True when the current position is at or past the furthest one, that is, when the player is
    /// not replaying.
    /// </summary>
    public bool GetNewLevels()
    {
        var b_next = false;
        var nSave = LoadJsonLevels();
        if (nSave.curLv >= nSave.lastLv && nSave.curCh >= nSave.lastCh)
        {
            b_next = true;
        }

        return b_next;
    }

    /// <summary>
    /// Loads the current position and marks replays. levelNumber, 1 from the inspector, is raised
    /// to the saved level.
    /// </summary>
    public void LoadStartLevels()
    {
        var nSave = LoadJsonLevels();
        var b_next = GetNewLevels();
        chapterNumber = nSave.curCh;
        mainLevelNumber = nSave.curLv;
        fakeLevel = nSave.allLv;
        maxCurrentLevel = nSave.lastLv;
        previousLevels = !b_next;
        Debug.Log("fakeLevel: " + fakeLevel + " , maxCurrentLevel: " + maxCurrentLevel);
        Debug.Log("chapterNumber: " + chapterNumber + " , mainLevelNumber: " + mainLevelNumber);
        if (mainLevelNumber > levelNumber)
        {
            levelNumber = mainLevelNumber;
        }

        levelNumberText.text = fakeLevel.ToString();
        Debug.Log("levelNumber: " + levelNumber);
    }

    public bool GetChapterExist(int chNumber)
    {
        var availabled = false;
        var ro_chapID = GameCenter.GetAssets(chNumber);
        if (ro_chapID == null)
        {
            availabled = false;
        }
        else
        {
            availabled = true;
        }

        return availabled;
    }

    public void SoundSettings(Toggle tSetting)
    {
        GameCenter.Audio.gameAudio = tSetting.isOn;
        UpdateSettings();
    }

    public void MusicSettings(Toggle tSetting)
    {
        GameCenter.Audio.musicAudio = tSetting.isOn;
        UpdateSettings();
    }

    /// <summary>
    /// force skips saving the switches, for use while loading them. With both effects and music
    /// off, the whole listener is paused and muted.
    /// </summary>
    private void UpdateSettings(bool force = false)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        var ausObject = musicManager.GetComponent<AudioSource>();
        if (GameCenter.Audio.musicAudio)
        {
            if (!ausObject.isPlaying)
            {
                musicManager.GetComponent<AudioScript>().PlaySetupAudio();
            }
        }
        else
        {
            ausObject.Stop();
        }

        if (!force)
        {
            var pAudio = 1;
            if (!GameCenter.Audio.gameAudio)
            {
                pAudio = 0;
            }

            PlayerPrefs.SetInt("sfxc", pAudio);
            pAudio = 1;
            if (!GameCenter.Audio.musicAudio)
            {
                pAudio = 0;
            }

            PlayerPrefs.SetInt("musc", pAudio);
        }

        if (!GameCenter.Audio.gameAudio && !GameCenter.Audio.musicAudio)
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
    }

    /// <summary>
    /// Switches default to on (1) when nothing is saved.
    /// </summary>
    public void LoadAudioStore()
    {
        var savedSwitch = PlayerPrefs.GetInt("sfxc", 1);
        if (savedSwitch == 0)
        {
            GameCenter.Audio.gameAudio = false;
        }
        else
        {
            GameCenter.Audio.gameAudio = true;
        }

        savedSwitch = PlayerPrefs.GetInt("musc", 1);
        if (savedSwitch == 0)
        {
            GameCenter.Audio.musicAudio = false;
        }
        else
        {
            GameCenter.Audio.musicAudio = true;
        }

        soundSetting.isOn = GameCenter.Audio.gameAudio;
        musicSetting.isOn = GameCenter.Audio.musicAudio;
        UpdateSettings(true);
    }

    public void OpenInstagram()
    {
        try
        {
            Application.OpenURL("instagram://user?username=example_game_studio");
        }
        catch (Exception e)
        {
            Debug.Log("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Builds a mailto link whose body carries the user id, overall level and bonus-day count.
    /// </summary>
    public void SendEmail()
    {
        var getVersion = Application.version;
        if (GameCenter.googleplay_support)
        {
            getVersion = "[GooglePlay] " + Application.version;
        }

        var dbCounter = PlayerPrefs.GetInt("dbc", 0);
        var subjMsg =
            "GUID: " + GameCenter.onesignal_userid + "\nLevel: " + fakeLevel + " Days: " + dbCounter + "\n\n";
        var email = "mailto:support@wordgame.example?subject=Fandoogh Game " + getVersion + "&body=" + subjMsg;
        Application.OpenURL(email);
    }

    public void FreeHints()
    {
        MobileAds.mobile_ads.OpenVideoWindows();
    }

    public void FreeReplayChallenge()
    {
        MobileAds.mobile_ads.Cht_OpenVideoWindows();
    }

    //#### Using Escape Key
    private void ExitUpdate()
    {
        if (rearrangeCircleWord)
        {
            return;
        }

        EscapeManager();
    }

    /// <summary>
    /// Both variants set escapeKey so the next Escape closes the dialog.
    /// </summary>
    public void ExitApplication()
    {
        if (GameCenter.challengeTimer)
        {
            escapeKey = true;
            var mOption = new msgClass();
            mOption.message_id = "QuitGame_Challenge";
            mOption.windows_scale = 400;
            mOption.title_text = "خروج از چالش";
            mOption.ok_button_text = "بله";
            mOption.cancel_button_text = "نه";
            mOption.description_text =
                "میخواهی از چالش روزانه خارج شوی؟\n\nبا انتخاب بله به خانه اصلی بر میگردید.";
            MessageScript._message.ShowNewMessage(mOption);
        }
        else
        {
            escapeKey = true;
            var mOption = new msgClass();
            mOption.message_id = "QuitGame";
            mOption.title_text = "تایید خروج";
            mOption.ok_button_text = "خروج";
            mOption.cancel_button_text = "برگشت";
            mOption.description_text =
                "میخواهی از بازی خارج شوی؟";
            MessageScript._message.ShowNewMessage(mOption);
        }
    }

    /// <summary>
    /// Routes dialog answers by message id; respond_id above 0 is the OK button. The ids are
    /// checked independently.
    /// </summary>
    public void MessageRespond(string message_id, int respond_id)
    {
        Debug.Log("[Message ID [" + message_id + "] Respond ID [" + respond_id + "] ");
        CloseWindows();
        if (message_id == "QuitGame")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                Application.Quit();
            }
        }

        if (message_id == "QuitGame_Challenge")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                PreviousPage();
            }
        }

        if (message_id == "EndGame")
        {
            if (respond_id > 0)
            {
                SendEmail();
            }
        }

        if (message_id == "EndGame_Update")
        {
            if (respond_id > 0)
            {
                OpenAppCounter();
            }
        }

        if (message_id == "Hints_VideoAds_Open")
        {
            if (respond_id > 0)
            {
                MobileAds.mobile_ads.OnPlayVideoAds(1);
            }
        }

        if (message_id == "Replay_VideoAds_Open")
        {
            if (respond_id > 0)
            {
                MobileAds.mobile_ads.OnPlayVideoAds(2);
            }
        }

        if (message_id == "open_url")
        {
            if (respond_id > 0)
            {
                if (MobileAds.mobile_ads.message_buttonEvent != string.Empty)
                {
                    Application.OpenURL(MobileAds.mobile_ads.message_buttonEvent);
                }
            }
        }

        if (message_id == "StartGame")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                StartGame();
            }
        }

        if (message_id == "OpenChallenge")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                Menu_OpenDailyChallenge();
            }
        }

        if (message_id == "OpenChapters")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                ChapterManager();
            }
        }

        if (message_id == "OpenShop")
        {
            escapeKey = false;
            if (respond_id > 0)
            {
                OpenShop();
            }
        }

        if (message_id == "StartGame_Update")
        {
            if (respond_id > 0)
            {
                OpenAppCounter();
            }
            else
            {
                StartGame_Push();
            }
        }

        if (message_id == "ChallengeStart_Tutorial")
        {
            if (respond_id > 0)
            {
                cht_taturial_step = 5;
                Menu_StartDailyChallenge();
            }
        }

        if (message_id == "NoBazaarAccess")
        {
            if (respond_id > 0)
            {
                Application.OpenURL(
                    "https://cafebazaar.ir");
            }
        }
    }

    /// <summary>
    /// On Google Play builds a locked shop does not open. There, the direct-purchase button shows
    /// while GameCenter.bazaarBillingSupport is false, and force_direct_purchase clears that flag
    /// first.
    /// </summary>
    public void OpenShop()
    {
        if (GameCenter.googleplay_support)
        {
            if (GameCenter.locked_shop)
            {
                return;
            }

            if (GameCenter.force_direct_purchase)
            {
                GameCenter.bazaarBillingSupport = false;
            }

            gameShopPanel.buttonItem.gameObject.SetActive(!GameCenter.bazaarBillingSupport);
        }
        else
        {
            gameShopPanel.buttonItem.gameObject.SetActive(false);
        }

        openHiddenBookPanel = true;
        Debug.Log(GameCenter.extra_shop_package);
        gameShopPanel.eventShow[6].SetActive(GameCenter.extra_shop_package);
        gameShopPanel.gameObject.SetActive(true);
    }

    public void CloseShop()
    {
        openHiddenBookPanel = false;
        gameShopPanel.gameObject.SetActive(false);
        CloseWindows();
    }

    public void OpenPackage(int id)
    {
        Debug.Log(id);
        InAppScript._inapp.InAppPurchaseLaunch(id);
    }

    /// <summary>
    /// Coins per package id 1 to 8; any other id gives 360.
    /// </summary>
    public int GetCoinsPackage(int id)
    {
        var strValue = 360;
        switch (id)
        {
            case 1:
                strValue = 360;
                break;
            case 2:
                strValue = 1080;
                break;
            case 3:
                strValue = 1920;
                break;
            case 4:
                strValue = 4320;
                break;
            case 5:
                strValue = 9360;
                break;
            case 6:
                strValue = 21600;
                break;
            case 7:
                strValue = 26400;
                break;
            case 8:
                strValue = 64800;
                break;
        }

        return strValue;
    }

    /// <summary>
    /// Price per package id 1 to 8; any other id gives 1000.
    /// </summary>
    public int GetPricePackage(int id)
    {
        var strValue = 1000;
        switch (id)
        {
            case 1:
                strValue = 1000;
                break;
            case 2:
                strValue = 3000;
                break;
            case 3:
                strValue = 5000;
                break;
            case 4:
                strValue = 10000;
                break;
            case 5:
                strValue = 20000;
                break;
            case 6:
                strValue = 30000;
                break;
            case 7:
                strValue = 50000;
                break;
            case 8:
                strValue = 120000;
                break;
        }

        return strValue;
    }

    /// <summary>
    /// Maps a price back to a package id, for example 30000 to 2; any other price gives 1.
    /// </summary>
    public int GetRialPricePackage(int price)
    {
        var strValue = 1;
        switch (price)
        {
            case 10000:
                strValue = 1;
                break;
            case 30000:
                strValue = 2;
                break;
            case 50000:
                strValue = 3;
                break;
            case 100000:
                strValue = 4;
                break;
            case 200000:
                strValue = 5;
                break;
            case 300000:
                strValue = 6;
                break;
            case 500000:
                strValue = 7;
                break;
            case 1200000:
                strValue = 8;
                break;
        }

        return strValue;
    }

    /// <summary>
    /// Rejects ids that are empty, contain a space or a dot, or are shorter than 3. The field is
    /// cleared in any case; an accepted id is saved and sent for checking.
    /// </summary>
    public void SetupPurchaseTransaction(InputField inputTrans)
    {
        var getTr = GameCenter.LoadGame("tranid", string.Empty);
        _interface.LoadingTopPanel(true);
        var tr_text = inputTrans.text;
        inputTrans.text = string.Empty;
        if (tr_text == null || tr_text.Contains(" ") || tr_text == string.Empty || tr_text.Contains(".") ||
            tr_text.Length < 3)
        {
            _interface.LoadingTopPanel(false);
            return;
        }

        GameCenter.SaveGame("tranid", tr_text);
        InAppScript._inapp.PurchaseURL_Check(tr_text);
        setFailed = true;
    }

    /// <summary>
    /// Acts on the key a notification opened the app with, then clears it so it acts once.
    /// </summary>
    public void OpenNotificationSetting()
    {
        if (GameCenter.groupKey == string.Empty)
        {
            return;
        }

        switch (GameCenter.groupKey)
        {
            case "OpenChallenge":
                displayChallengeStartup = true;
                break;
            case "CollectReward":
                fastChance = true;
                break;
            case "CollectVideoAds":
                break;
            case "GuessOffer":
                break;
            case "ShopOffer":
                break;
        }

        GameCenter.groupKey = string.Empty;
    }

    //#### Challenge Timer SetUP
    private int currentChallengeValue { get; set; }

    /// <summary>
    /// Score target of the current round.
    /// </summary>
    private int maxChallengeValue { get; set; }
    private int max_challenge_timer => 91;
    private int extra_time => 30;
    private int replay_challenge_coins => 30;
    /// <summary>
    /// Divisor that turns reachable points into the target; cht_getCurrentLevel lowers it to 1.45
    /// after the cycle, raising the target (500 points give 340 instead of 300).
    /// </summary>
    public static float reset_challenge { get; set; } = 1.65f;

    /// <summary>
    /// From the menu the tutorial starts here. From a level the game returns to the menu with step
    /// 1, which GoToChallengeTutorial turns into step 3.
    /// </summary>
    public void StartChallengeTutorial()
    {
        CloseWindows();
        if (mainMenu)
        {
            cht_taturial_step = 3;
            StartCoroutine(GoToChallengeTutorial());
        }
        else
        {
            cht_taturial_step = 1;
            if (clickOff)
            {
                clickOff.SetActive(true);
            }

            PreviousPage();
        }

        Debug.Log(mainMenu + " , " + cht_taturial_step);
    }

    private IEnumerator GoToChallengeTutorial()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("cht_taturial_step: " + cht_taturial_step);
        if (cht_taturial_step == 1)
        {
            cht_taturial_step = 3;
            yield return new WaitForSeconds(1.1f);
        }

        if (cht_taturial_step == 2)
        {
            openHiddenBookPanel = true;
            challengeTutorial.SetActive(true);
            var nSave = LoadJsonLevels();
            if (nSave.allLv >= 33)
            {
                var tut = PlayerPrefs.GetInt("tut", 0);
                if (tut == 19)
                {
                    PlayerPrefs.SetInt("tut", 33);
                }
            }
        }

        if (cht_taturial_step == 3)
        {
            openHiddenBookPanel = true;
            challengeTutorial.SetActive(false);
            tutorialsPanel[0].SetActive(true);
        }
    }

    /// <summary>
    /// Shows the challenge button from level 33 or past chapter 6 and waits for the daily-bonus
    /// gate. It starts today's challenge when the stored one is closed, from another day, or
    /// invalid, and may open the window at once.
    /// </summary>
    public IEnumerator Menu_SetupDailyChallenge()
    {
        StartCoroutine(GoToChallengeTutorial());
        reset_challenge = 1.65f;
        var cht_continue = false;
        var nSave = LoadJsonLevels();
        Debug.Log(nSave.allLv);
        if (nSave.allLv >= 33 || nSave.lastCh > 6)
        {
            cht_continue = true;
        }

        challengeButton.gameObject.SetActive(cht_continue);
        if (!cht_continue)
        {
            yield break;
        }

        while (pauseToOpenNewWindows)
        {
            yield return new WaitForEndOfFrame();
        }

        pauseToOpenNewWindows = true;
        yield return new WaitForSeconds(0.6f);
        var cht_json = GameCenter.LoadGame("cht_name", string.Empty);
        // A player with no challenge saved gets the tutorial (step 2).
        if (cht_json == string.Empty)
        {
            if (cht_taturial_step <= 0)
            {
                cht_taturial_step = 2;
                StartCoroutine(GoToChallengeTutorial());
            }
        }

        fixed_date = new DateTime(2018, 12, 13);
        var cht_current_level = new Vector2();
        GameCenter.challengeTimer = false;
        cht_store = new chstore();
        LoadChallengeData();
        var cht_close = cht_store.GetCloseChallenge();
        var cht_ch = cht_store.getChapter;
        var cht_lv = cht_store.getLevel;
        cht_current_level = cht_getCurrentLevel;
        // A store from another day, or with chapter or level below 1, is replaced.
        if (cht_current_level != cht_store.mst.id || cht_ch < 1 || cht_lv < 1)
        {
            cht_close = true;
        }

        Debug.Log(cht_close);
        if (cht_close)
        {
            // A fresh day starts with zero points and target and resets the per-day counters.
            cht_store = new chstore();
            cht_store.points = 0;
            cht_store.max_points = 0;
            cht_store.mst.points = 0;
            cht_store.mst.max_points = 0;
            cht_current_level = cht_getCurrentLevel;
            cht_store.SetLevels((int) cht_current_level.x, (int) cht_current_level.y);
            SaveChallengeData();
            challengeButton.eventHidden[0].SetActive(true);
            PlayerPrefs.SetInt("nday", 0);
            PlayerPrefs.SetInt("ghint_ch", 0);
            PlayerPrefs.SetInt("share_ch", 0);
            GameCenter.new_chtag.re_today = 0;
            GameCenter.new_chtag.re_today_pay = 0;
            GameCenter.new_chtag.re_today_free = 0;
            GameCenter.new_chtag.re_win = 0;
            GameCenter.new_chtag.re_lost = 0;
        }

        if (cht_store.mst.max_points <= 0)
        {
            challengeButton.eventHidden[0].SetActive(true);
        }

        // The badge shows while today's target is not yet reached.
        if (cht_store.mst.points < cht_store.mst.max_points || cht_store.mst.max_points <= 0)
        {
            challengeButton.eventShow[0].SetActive(true);
        }
        else
        {
            challengeButton.eventShow[0].SetActive(false);
        }

        // Opening the window keeps the gate held; otherwise the gate is released here.
        if (displayChallengeStartup && !displayChapters)
        {
            yield return new WaitForSeconds(0.1f);
            displayChallengeStartup = false;
            if (cht_taturial_step <= 0)
            {
                Menu_OpenDailyChallenge();
            }
        }
        else
        {
            pauseToOpenNewWindows = false;
        }
    }

    /// <summary>
    /// Sends each counter as a tag and saves them as JSON under "ch_tag".
    /// </summary>
    public void SaveChallengeTags()
    {
        var saveStr = string.Empty;
        GameCenter.SendTag("cht_Days", GameCenter.new_chtag.id);
        GameCenter.SendTag("cht_Scores", GameCenter.new_chtag.score);
        GameCenter.SendTag("cht_TodayScore", GameCenter.new_chtag.day_score);
        GameCenter.SendTag("cht_Win", GameCenter.new_chtag.win);
        GameCenter.SendTag("cht_Lost", GameCenter.new_chtag.lost);
        GameCenter.SendTag("cht_Rewards", GameCenter.new_chtag.reward);
        GameCenter.SendTag("cht_ReToday", GameCenter.new_chtag.re_today);
        GameCenter.SendTag("cht_ReCoins", GameCenter.new_chtag.re_coins);
        GameCenter.SendTag("cht_ReVideo", GameCenter.new_chtag.re_video);
        GameCenter.SendTag("cht_Special", GameCenter.new_chtag.special);
        saveStr = JsonUtility.ToJson(GameCenter.new_chtag);
        PlayerPrefs.SetString("ch_tag", saveStr);
    }

    /// <summary>
    /// Called first in Awake; the rest of the class writes to GameCenter.new_chtag.
    /// </summary>
    public void LoadChallengeTags()
    {
        var saveStr = string.Empty;
        saveStr = PlayerPrefs.GetString("ch_tag", "{ }");
        Debug.Log(saveStr);
        GameCenter.new_chtag = JsonUtility.FromJson<chtag>(saveStr);
    }

    /// <summary>
    /// Fills the challenge window: today's best and target, replay cost, coins and reward tiers.
    /// The special-word list is built on the first call in the scene.
    /// </summary>
    public void Menu_OpenDailyChallenge()
    {
        tutorialsPanel[0].SetActive(false);
        openHiddenBookPanel = true;
        dailyChallenge_menu.orginalUI.gameObject.SetActive(MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable);
        dailyChallenge_menu.gameObject.SetActive(true);
        if (cht_store.mst.max_points > 0)
        {
            dailyChallenge_menu.warningUI.gameObject.SetActive(false);
        }
        else
        {
            dailyChallenge_menu.warningUI.gameObject.SetActive(true);
        }

        dailyChallenge_menu.SetText(cht_store.mst.points + "/" + cht_store.mst.max_points);
        dailyChallenge_menu.SetMainText("-" + replay_challenge_coins);
        dailyChallenge_menu.SetMainText2("" + GameCenter.w_coins);
        if (free_replay)
        {
            dailyChallenge_menu.buttonItem2.gameObject.SetActive(false);
            dailyChallenge_menu.extraButtonItem[0].gameObject.SetActive(true);
            dailyChallenge_menu.orginalUI.gameObject.SetActive(false);
        }
        else
        {
            dailyChallenge_menu.buttonItem2.gameObject.SetActive(true);
            dailyChallenge_menu.extraButtonItem[0].gameObject.SetActive(false);
        }

        if (cht_store.mst.max_points <= 0)
        {
            dailyChallenge_menu.progressUI.gameObject.SetActive(false);
            dailyChallenge_menu.eventHidden[5].SetActive(true);
        }
        else
        {
            dailyChallenge_menu.progressUI.gameObject.SetActive(true);
            dailyChallenge_menu.buttonItem.interactable = true;
            dailyChallenge_menu.eventHidden[3].SetActive(false);
            dailyChallenge_menu.eventHidden[4].SetActive(false);
            dailyChallenge_menu.eventHidden[3].SetActive(true);
            dailyChallenge_menu.eventHidden[4].SetActive(true);
            dailyChallenge_menu.eventHidden[5].SetActive(false);
        }

        var lockedSocres = new bool[3];
        // Best score as a percent of the target: 130 of 260 is 50%, tier 1, so the first two
        // rewards show as earned.
        var percent = (int) (((float) cht_store.mst.points / (float) cht_store.mst.max_points) * 100);
        if (percent <= 0)
        {
            percent = 0;
        }

        dailyChallenge_menu.progressSliderUI.value = percent;
        Debug.Log("%" + percent + " , " + cht_store.mst.points + " , " + cht_store.mst.max_points);
        var scoreTier = GetPointsScore(percent);
        for (var i = 0; i < lockedSocres.Length; i++)
        {
            if (i <= scoreTier.id)
            {
                lockedSocres[i] = true;
                dailyChallenge_menu.eventShow[i].SetActive(false);
                dailyChallenge_menu.eventHidden[i].SetActive(true);
            }
            else
            {
                dailyChallenge_menu.eventShow[i].SetActive(true);
                dailyChallenge_menu.eventHidden[i].SetActive(false);
            }

            dailyChallenge_menu.SetExtraText(i, "+" + GetPointsCoin(i + 1));
        }

        //## Load Challenge Word List
        if (sp_lastopen)
        {
            return;
        }

        sp_lastopen = true;
        var roChap = GameCenter.GetChallengeAssets(cht_store.getChapter);
        if (roChap == null)
        {
            return;
        }

        var roDecrypt = roChap.text;
        if (GameCenter.tryDecrypt)
        {
            roDecrypt = GameCenter.TryDecrypt_2V(roChap.text);
        }

        Debug.Log(roDecrypt);
        chapterWords = JsonUtility.FromJson<chapterM>(roDecrypt);
        //####
        var hw = chapterWords.levels[cht_store.getLevel - 1].hiddenWord.Length;
        sp_allWordLines = new WordLineScript[hw];
        if (cht_store.mst.specials != null && cht_store.mst.specials.Length <= 0 && hw > 0)
        {
            cht_store.SpecialSetup(hw);
        }

        //##### index
        for (var i = 0; i < hw; i++)
        {
            var lineRowF = Instantiate(sp_mainRowLine.gameObject);
            var totalWordsText = chapterWords.levels[cht_store.getLevel - 1].hiddenWord[i];
            lineRowF.SetActive(true);

            lineRowF.name = "RowLine_0" + (i + 1);
            lineRowF.GetComponent<RectTransform>().SetParent(sp_parent);
            lineRowF.transform.localScale = Vector3.one;
            lineRowF.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            var lineItem = lineRowF.GetComponent<ItemScript>();
            var wordLine = lineRowF.GetComponent<WordLineScript>();
            var specialCoins = GetSpecialCoins(totalWordsText.Length);
            var is_show_finish = false;
            if (cht_store.mst.specials != null)
            {
                is_show_finish = cht_store.mst.specials[i];
            }

            lineItem.SetText("+" + specialCoins);
            lineItem.eventShow[0].SetActive(!is_show_finish);
            lineItem.eventShow[1].SetActive(is_show_finish);

            var totalWordsText_mx = GetTotalStringWords(totalWordsText);
            var rowNums = totalWordsText.Length;
            var randLines = new WordWriteText[rowNums];
            for (var x = 0; x < rowNums; x++)
            {
                var currentLetter = Instantiate(sp_mainWordText.gameObject);
                currentLetter.SetActive(true);

                var letterCell = currentLetter.GetComponent<WordWriteText>();
                letterCell.mainText.text = string.Empty;
                letterCell.mainWord = totalWordsText_mx[x].ToString();
                currentLetter.name = sp_mainWordText.gameObject.name + "_" + (x + 1);
                currentLetter.GetComponent<RectTransform>().SetParent(lineRowF.transform);
                currentLetter.transform.localScale = Vector3.one;
                currentLetter.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                randLines[x] = letterCell;
            }

            wordLine.mainWord = chapterWords.levels[cht_store.getLevel - 1].hiddenWord[i];
            wordLine.totalWords = randLines;
            sp_allWordLines[i] = wordLine;

            //##### Active Special Word
            if (is_show_finish)
            {
                wordLine.WriteLine();
            }
        }

        // Tutorial step 3 moves to 4 and points at the start button.
        if (cht_taturial_step == 3)
        {
            cht_taturial_step = 4;
            dailyChallenge_menu.eventHidden[6].SetActive(true);
        }
    }

    /// <summary>
    /// Starts a challenge for 30 coins, or free when free_replay is set. Too few coins opens the
    /// shop. At tutorial step 4 it only shows the cost message, whose OK sets step 5 and calls back
    /// in.
    /// </summary>
    public void Menu_StartDailyChallenge()
    {
        var paySwitch = replay_challenge_coins;
        AudioSource reAudio = null;
        if (mainMenu)
        {
            reAudio = dailyChallenge_menu.mainTextV2UI.gameObject.GetComponent<AudioSource>();
            if (cht_taturial_step == 4)
            {
                var mOption = new msgClass();
                mOption.message_id = "ChallengeStart_Tutorial";
                mOption.title_text = "چالش روزانه";
                mOption.ok_button_text = "قبول";
                mOption.cancel_button = false;
                mOption.description_text = "برای ورود به چالش روزانه تعداد " + paySwitch + " سکه نیاز دارید.";
                if (free_replay)
                {
                    mOption.description_text += "\nچالش امروز رایگان است!";
                }

                MessageScript._message.ShowNewMessage(mOption);
                return;
            }

            if (cht_taturial_step == 5)
            {
                dailyChallenge_menu.eventHidden[6].SetActive(false);
            }
        }
        else
        {
            reAudio = challengeCompletedPanel.extraTextUI[4].gameObject.GetComponent<AudioSource>();
        }

        var getC = GameCenter.w_coins;
        var payable = false;
        if (!free_replay)
        {
            if (getC < paySwitch)
            {
                PlaySounds(reAudio, closeButtonSelectAudio);
                OpenShop();
                return;
            }

            payable = true;
        }
        else
        {
            PlaySounds(reAudio, reduceCoinsAudio);
        }

        if (payable)
        {
            getC -= paySwitch;
            if (getC <= 0)
            {
                getC = 0;
            }

            GameCenter.w_coins = getC;
            CoinsUpdate();
            PlaySounds(reAudio, reduceCoinsAudio);
            //#### UI update
            if (mainMenu)
            {
                dailyChallenge_menu.SetMainText2("" + getC);
            }
            else
            {
                challengeCompletedPanel.SetExtraText(4, "" + getC);
            }

            lessCoinsAlarm.gameObject.SetActive(true);
            lessCoinsAlarm.SetText(paySwitch.ToString());
            GameCenter.new_chtag.re_coins++;
            GameCenter.new_chtag.re_today_pay++;
            send_challenge_detail("replay_pay");
        }

        GameCenter.new_chtag.re_today++;
        SaveChallengeTags();
        StartChallengeFast();
        send_challenge_detail("replay_today");
    }

    /// <summary>
    /// Sets challenge mode before the level scene loads. From the menu the next build index loads;
    /// from the level the level reloads.
    /// </summary>
    public void StartChallengeFast()
    {
        GameCenter.challengeTimer = true;
        if (mainMenu)
        {
            StartCoroutine(NextPage(true));
        }
        else
        {
            StartCoroutine(NextPage(false));
        }
    }

    /// <summary>
    /// Days from fixed_date to now, plus 1; the base day itself is day 1.
    /// </summary>
    public int cht_getCurrentDay
    {
        get
        {
            var nxday = System.DateTime.Now;
            var xDiff = fixed_date - nxday;
            return Mathf.Abs(xDiff.Days) + 1;
        }
    }

    /// <summary>
    /// Same count for the store's date, parsed with the current culture.
    /// </summary>
    public int cht_getCurrentStoreDay
    {
        get
        {
            var nxday = Convert.ToDateTime(cht_store.date);
            Debug.Log(nxday);
            var xDiff = fixed_date - nxday;
            return Mathf.Abs(xDiff.Days) + 1;
        }
    }

    /// <summary>
    /// Maps the day into the cycle with 10 levels per chapter. Day 23 gives chapter 3 level 3, day
    /// 30 gives chapter 3 level 10, and with 150 days day 151 starts over at chapter 1 level 1. It
    /// also sets reset_challenge.
    /// </summary>
    public Vector2 cht_getCurrentLevel
    {
        get
        {
            var mLv = 10;
            var mCh = cht_getCurrentStoreDay;
            var setLevel = 0;
            var setChapter = 0;
            var fDays = ((mCh - 1) % max_challenge_days) + 1;
            setChapter = (fDays - 1) / mLv;
            setLevel = (fDays - (mLv * setChapter));
            setChapter++;
            Debug.Log("Days: " + mCh + " , Fixed Days: " + fDays + " , Chapter: " + setChapter + " , Level: " +
                      setLevel + " , max_challenge_days: " + max_challenge_days);
            //#### Time Limited 
            if (GameCenter.new_chtag.id > max_challenge_days)
            {
                reset_challenge = 1.45f;
            }
            else
            {
                reset_challenge = 1.65f;
            }

            return new Vector2(setChapter, setLevel);
        }
    }

    public void GoToChallengeMenu()
    {
        displayChallengeStartup = true;
        PreviousPage();
    }

    /// <summary>
    /// The score is zeroed only on the first setup. The target is the reachable points divided by
    /// reset_challenge, floored to tens: 300 gives 180.
    /// </summary>
    public void Cht_SetupChallengeTime()
    {
        challengeWordsUI.progressSliderUI.value = 0;
        if (!startOnceProcess)
        {
            currentChallengeValue = 0;
            startOnceProcess = true;
        }

        maxChallengeValue = GetMaxPointNumber();
        if (maxFindPoints < maxChallengeValue)
        {
            challengeForceRoundFinished = true;
        }

        StartCoroutine(Cht_PointProsessUpdate(currentChallengeValue));
    }

    /// <summary>
    /// Adds the word's length points. Reaching the target in round 2 ends the first half: the clock
    /// pauses and its max_time rises by 2. In round 3 it ends the challenge. The bar is animated
    /// afterwards.
    /// </summary>
    public void AddPoints(int wordID)
    {
        RowManager(allWordLines[wordID]);
        var maxPoint = allWordLines[wordID].mainWord.Length;
        var totalWords = allWordLines[wordID].totalWords;
        var oPoint = currentChallengeValue;
        currentChallengeValue += GetPointNumber(maxPoint);
        if (!chal_time.timeout)
        {
            if (currentChallengeValue >= maxChallengeValue)
            {
                //#### Challenge Timer Setup
                if (clickOff)
                {
                    clickOff.SetActive(true);
                }

                // The score is clamped to the target.
                currentChallengeValue = maxChallengeValue;
                if (roundTimerID <= 2)
                {
                    finishOneStepChallenge = true;
                    openHiddenBookPanel = true;
                    chal_time.max_time += 2;
                    chal_time.TextUpdate(challengeWordsUI.textUI);
                    chal_time.PauseTimer(true);
                    NewStepMessage("پایان نیمه اول");
                }

                if (roundTimerID >= 3)
                {
                    finishOneStepChallenge = false;
                    finishAllStepChallenge = true;
                    chal_time.PauseTimer(true);
                    NewStepMessage("چالش کامل شد!");
                }
            }
        }

        StartCoroutine(Cht_PointProsessUpdate(oPoint, maxPoint, totalWords));
    }

    /// <summary>
    /// On timeout the score is tallied against the full-game target, after any running bar
    /// animation ends.
    /// </summary>
    public IEnumerator Cht_Timeout()
    {
        openHiddenBookPanel = true;
        if (clickOff)
        {
            clickOff.SetActive(true);
        }

        NewStepMessage("زمان تمام شد!");
        while (startPointProgress)
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Start Completed!");
        finishOneStepChallenge = false;
        finishAllStepChallenge = true;
        var oldPoint = currentChallengeValue;
        roundTimerID = 3;
        maxChallengeValue = GetMaxPointNumber_Ogrinal();
        StartCoroutine(Cht_PointProsessUpdate(oldPoint));
    }

    /// <summary>
    /// After 16 scored words the first 8 visible rows other than the new one are hidden and the
    /// count drops to 8, so later cleanups come every 8 words.
    /// </summary>
    private void RowManager(WordLineScript currentWords)
    {
        counterRow++;
        if (counterRow >= 16)
        {
            counterRow -= 8;
            var limiter = 0;
            for (var i = 0; i < allWordLines.Length; i++)
            {
                if (limiter > 7)
                {
                    break;
                }

                if (allWordLines[i].gameObject.activeSelf)
                {
                    if (allWordLines[i] != currentWords)
                    {
                        allWordLines[i].gameObject.SetActive(false);
                        limiter++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points double from 5 at length 2 to 320 at length 8; other lengths give 5.
    /// </summary>
    private int GetPointNumber(int pID)
    {
        var pNum = 5;
        switch (pID)
        {
            case 2:
                pNum = 5;
                break;
            case 3:
                pNum = 10;
                break;
            case 4:
                pNum = 20;
                break;
            case 5:
                pNum = 40;
                break;
            case 6:
                pNum = 80;
                break;
            case 7:
                pNum = 160;
                break;
            case 8:
                pNum = 320;
                break;
        }

        return pNum;
    }

    /// <summary>
    /// Coins for a special word by length, 5 to 150; other lengths give 0.
    /// </summary>
    public int GetSpecialCoins(int id)
    {
        var pNum = 0;
        switch (id)
        {
            case 2:
                pNum = 5;
                break;
            case 3:
                pNum = 10;
                break;
            case 4:
                pNum = 20;
                break;
            case 5:
                pNum = 40;
                break;
            case 6:
                pNum = 80;
                break;
            case 7:
                pNum = 100;
                break;
            case 8:
                pNum = 150;
                break;
        }

        return pNum;
    }

    /// <summary>
    /// Reachable points divided by reset_challenge, floored to tens.
    /// </summary>
    private int GetMaxPointNumber()
    {
        var maxPoints = ((int) (maxFindPoints / reset_challenge / 10) * 10);
        return maxPoints;
    }

    private int GetMaxPointNumber(int pointNumber)
    {
        var maxPoints = ((int) (pointNumber / reset_challenge / 10) * 10);
        return maxPoints;
    }

    private int GetMaxPointNumber_Ogrinal()
    {
        var maxPoints = ((int) (maxFindPoints_Orginal / reset_challenge / 10) * 10);
        return maxPoints;
    }

    /// <summary>
    /// Animates the challenge bar. With a word, the point particles fly first and the bar waits for
    /// startUpdateProgress from outside. A round end then offers the held-back letter with extra
    /// time, and the challenge end runs the final tally. A call made while one runs is dropped.
    /// </summary>
    public IEnumerator Cht_PointProsessUpdate(float oldpoint_number, int pointID = 0, WordWriteText[] totalWords = null)
    {
        if (startPointProgress)
        {
            yield break;
        }

        startPointProgress = true;
        yield return new WaitForEndOfFrame();
        if (pointID > 0)
        {
            startUpdateProgress = false;
            AddPointEffect(pointID, challengeWordsUI.eventShow[0].transform, totalWords);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            startUpdateProgress = true;
        }

        Debug.Log(startUpdateProgress);
        var oldPoint = challengeWordsUI.progressSliderUI.value;
        var lastPoint = ((float) currentChallengeValue / (float) maxChallengeValue) * 100;
        var poUp = false;
        var speedPoint = 30.0f;
        if (!chal_time.timeout)
        {
            while (!poUp)
            {
                if (startUpdateProgress)
                {
                    // The bar rises 60 percentage points per second toward score over target.
                    oldPoint += (speedPoint * 2) * Time.deltaTime;
                    oldpoint_number = (oldPoint / 100) * maxChallengeValue;
                    challengeWordsUI.progressSliderUI.value = oldPoint;
                    challengeWordsUI.SetMainText((int) (oldpoint_number) + "/" + maxChallengeValue);
                    if (oldPoint >= lastPoint)
                    {
                        poUp = true;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            challengeWordsUI.progressSliderUI.value = lastPoint;
            challengeWordsUI.SetMainText(currentChallengeValue + "/" + maxChallengeValue);
        }

        startUpdateProgress = false;
        if (finishOneStepChallenge)
        {
            var stepAudio = challengeWordsUI.eventShow[0].GetComponent<AudioSource>();
            PlaySounds(stepAudio, skillSelectAudio);
            finishOneStepChallenge = false;
            openHiddenBookPanel = true;
            yield return new WaitForSeconds(0.8f);
            // The round change shows the held-back letter and adds extra_time (30) to the clock;
            // StartLastStepChallenge begins round 3.
            restartCircleWords = true;
            lastChallengePanelUI.SetText(GetchallengeTimerEndWords(mainWordText, roundTimerID));
            lastChallengePanelUI.gameObject.SetActive(true);
            lastChallengePanelUI.SetMainText(extra_time.ToString());
            chal_time.AddTimer(extra_time);
            chal_time.TextUpdate(challengeWordsUI.textUI);
            if (clickOff)
            {
                clickOff.SetActive(false);
            }
        }

        if (finishAllStepChallenge)
        {
            var newTagsChall = false;
            openHiddenBookPanel = false;
            // Clears any drag in progress and stops level input before the results.
            startClickToWords = true;
            completedLevelNow = true;
            Input.ResetInputAxes();
            UnselectToCards();
            openHiddenBookPanel = true;
            oldpoint_number = 0;
            oldPoint = 0;
            int current_pick_point = currentChallengeValue;
            var stepAudio = challengeWordsUI.eventShow[0].GetComponent<AudioSource>();
            PlaySounds(stepAudio, skillSelectAudio);
            yield return new WaitForSeconds(2f);
            challengeCompletedPanel.gameObject.SetActive(true);
            if (!chal_time.timeout)
            {
                PlaySounds(challengeCompletedPanel.gameObject.GetComponent<AudioSource>(), victorySelectAudio);
            }

            poUp = false;
            var po_act = false;
            var rnX = UnityEngine.Random.Range(0f, 30f);
            var cupoint = 0;
            var p_id = 0;
            var p_id_b = 0;
            var st_points = challengeCompletedPanel.eventShow[0].GetComponent<AudioSource>();
            challengeCompletedPanel.eventHidden[3].SetActive(true);
            var add_coins_score = new bool[3];
            var total_coins = 0;
            Debug.Log(current_pick_point + " , " + maxChallengeValue);
            speedPoint = 25.0f;
            if (chal_time.timeout)
            {
                challengeCompletedPanel.warningUI.gameObject.SetActive(true);
            }

            //## Load Last Game Logs
            if (cht_store.mst.points > 0)
            {
                var pastPercent = (int) (((float) cht_store.mst.points / (float) maxChallengeValue) * 100);
                Debug.Log(pastPercent + " , " + cht_store.mst.points + " , " + maxChallengeValue);
                var pastTier = GetPointsScore(pastPercent);
                for (var i = 0; i < add_coins_score.Length; i++)
                {
                    if (i <= pastTier.id)
                    {
                        add_coins_score[i] = true;
                        challengeCompletedPanel.eventShow[i + 2].SetActive(false);
                        challengeCompletedPanel.eventHidden[i].SetActive(true);
                    }

                    challengeCompletedPanel.SetExtraText(i, "+" + GetPointsCoin(i + 1));
                }
            }

            if (clickOff)
            {
                clickOff.SetActive(false);
            }

            while (!poUp)
            {
                oldPoint += speedPoint * Time.deltaTime;
                oldpoint_number = (oldPoint / 100) * current_pick_point;
                challengeCompletedPanel.progressSliderUI.value = oldPoint;
                challengeCompletedPanel.SetText((int) (oldpoint_number) + "/" + maxChallengeValue);
                // Tiers pay as the bar passes 20%, 50% and 100%: 15, 45 and 90 coins. A final 60%
                // pays 60, or nothing if today's best had already reached 50%.
                var coins_score = GetPointsScore((int) oldPoint);
                if (coins_score.id >= 0)
                {
                    var addCoinsNow = false;
                    if (!add_coins_score[coins_score.id])
                    {
                        add_coins_score[coins_score.id] = true;
                        addCoinsNow = true;
                    }

                    if (addCoinsNow)
                    {
                        total_coins += coins_score.value;
                        challengeCompletedPanel.eventShow[coins_score.id + 2].SetActive(false);
                        challengeCompletedPanel.eventHidden[coins_score.id].SetActive(true);
                    }
                }

                // A tap jumps to the end and pays every unearned tier up to the final percent.
                if (fastCompletedPoints)
                {
                    fastCompletedPoints = false;
                    lastPoint = (int) ((float) currentChallengeValue / (float) maxChallengeValue * 100);
                    oldPoint = lastPoint;
                    oldpoint_number = currentChallengeValue;
                    var coinsx = 0;
                    Debug.Log(oldPoint + " , " + lastPoint + " , " + oldpoint_number + " , " + current_pick_point +
                              " , " + maxChallengeValue);
                    add_coins_score =
                        FastFullProgress(oldPoint, oldpoint_number, maxChallengeValue, add_coins_score, out coinsx);
                    total_coins += coinsx;
                    Debug.Log("Out Coins: " + coinsx);
                }

                if (oldPoint >= lastPoint)
                {
                    oldPoint = lastPoint;
                    Debug.Log(oldPoint + " , " + lastPoint);
                    poUp = true;
                }
                else
                {
                    p_id_b++;
                    if (p_id_b > 3)
                    {
                        p_id_b = 0;
                        p_id++;
                    }

                    if (p_id >= MaxPointsEffect() - 1)
                    {
                        p_id = 0;
                    }

                    if (!CheckPointsEffect(p_id))
                    {
                        PlayFullSounds(st_points, startAddPointsEffect);
                        cupoint++;
                        rnX += 70;
                        if (!po_act)
                        {
                            po_act = PointUpdate(p_id, cupoint, current_pick_point,
                                challengeCompletedPanel.eventShow[0].transform.position + new Vector3(0, 0, -5),
                                challengeCompletedPanel.eventShow[1].transform, rnX, 12f);
                        }
                    }

                    challengeCompletedPanel.SetExtraText(3, Mathf.Max(0, (current_pick_point - (int) oldpoint_number))
                        .ToString());
                }

                yield return new WaitForEndOfFrame();
            }

            challengeCompletedPanel.SetText(current_pick_point + "/" + maxChallengeValue);
            challengeCompletedPanel.SetExtraText(3, "0");
            challengeCompletedPanel.eventHidden[3].SetActive(false);
            challengeCompletedPanel.eventShow[0].SetActive(false);
            if (!chal_time.timeout)
            {
                newTagsChall = true;
                challengeCompletedPanel.orginalUI.gameObject.SetActive(true);
                GameCenter.new_chtag.win++;
                GameCenter.new_chtag.re_win++;
                send_challenge_detail("win");
            }
            else
            {
                newTagsChall = true;
                GameCenter.new_chtag.lost++;
                GameCenter.new_chtag.re_lost++;
                send_challenge_detail("lost");
            }

            challengeWordsUI.progressSliderUI.value = lastPoint;
            Debug.Log(oldPoint + " , " + oldpoint_number + " , " + cupoint + " , " + oldpoint_number + " , " +
                      oldpoint_number);
            //### Give The Coins Rewards
            if (total_coins > 0)
            {
                yield return new WaitForSeconds(0.6f);
                StartCoroutine(AddCoins(total_coins, challengeCompletedPanel.eventHidden[4].transform.position +
                                                     new Vector3(1.5f, 0, 0), new Vector3(1.45f, 1.45f, 1.45f), true));
                yield return new WaitForSeconds(1.2f);
                challengeCompletedPanel.SetMainText("+" + total_coins);
                challengeCompletedPanel.eventHidden[4].SetActive(true);
                GameCenter.new_chtag.reward += total_coins;
                newTagsChall = true;
            }

            // Must run before the best score is updated, since it adds only the gain over it.
            var score_act = SetTotalScore(current_pick_point);
            if (score_act)
            {
                newTagsChall = true;
            }

            if (current_pick_point > cht_store.mst.points)
            {
                cht_store.mst.points = current_pick_point;
                GameCenter.new_chtag.day_score = current_pick_point;
                newTagsChall = true;
                SaveChallengeData();
            }

            // The day counter rises once per day ("nday" resets with a new day).
            if (PlayerPrefs.GetInt("nday", 0) == 0)
            {
                PlayerPrefs.SetInt("nday", 1);
                GameCenter.new_chtag.id++;
            }

            if (newTagsChall)
            {
                SaveChallengeTags();
            }

            yield return new WaitForSeconds(0.5f);
            var sp_act = cht_store.GetSpecials;
            Debug.Log("sp_act: " + sp_act);
            challengeCompletedPanel.eventHidden[8].SetActive(!sp_act);
            yield return new WaitForSeconds(0.5f);
            challengeCompletedPanel.eventHidden[9].SetActive(true);
            challengeCompletedPanel.SetExtraText(4, "" + GameCenter.w_coins);
            yield return new WaitForSeconds(0.7f);
            challengeCompletedPanel.eventHidden[5].SetActive(true);
            challengeCompletedPanel.eventHidden[6].SetActive(true);
            challengeCompletedPanel.SetMainText2("-" + replay_challenge_coins);
            challengeCompletedPanel.eventHidden[7]
                .SetActive(MobileAds.mobile_ads.videoAdsStatus.videoAdsAvailable);
            if (free_replay)
            {
                challengeCompletedPanel.eventHidden[7].SetActive(false);
                challengeCompletedPanel.buttonItem.gameObject.SetActive(false);
                challengeCompletedPanel.buttonItem2.gameObject.SetActive(true);
            }
        }

        startPointProgress = false;
    }

    /// <summary>
    /// Adds only the gain over today's best to the total, so repeated tries count the best once.
    /// </summary>
    public bool SetTotalScore(int current_score)
    {
        var act = false;
        var improvement = Mathf.Max(0, current_score - cht_store.mst.points);
        if (improvement > 0)
        {
            act = true;
        }

        GameCenter.new_chtag.score += improvement;
        return act;
    }

    /// <summary>
    /// Jumps the bar to point_a and pays each tier up to its tier that is not yet marked.
    /// </summary>
    private bool[] FastFullProgress(float point_a, float point_b, int max_point, bool[] socres, out int coins_now)
    {
        coins_now = 0;
        challengeCompletedPanel.progressSliderUI.value = point_a;
        challengeCompletedPanel.SetText((int) point_b + "/" + max_point);
        var score_ac = GetPointsScore((int) point_a);
        for (var i = 0; i < socres.Length; i++)
        {
            Debug.Log("ID: " + score_ac.id + " , " + i + " , " + GetPointsCoin(i + 1) + " , " + socres[i]);
            if (i <= score_ac.id)
            {
                if (!socres[i])
                {
                    socres[i] = true;
                    coins_now = coins_now + GetPointsCoin(i + 1);
                    challengeCompletedPanel.eventShow[i + 2].SetActive(false);
                    challengeCompletedPanel.eventHidden[i].SetActive(true);
                }
            }
        }

        return socres;
    }

    /// <summary>
    /// Round 3: the wheel gets all letters and the rows are rebuilt; the clock keeps running.
    /// </summary>
    public void StartLastStepChallenge()
    {
        lastChallengePanelUI.progressUI.gameObject.SetActive(true);
        if (clickOff)
        {
            clickOff.SetActive(true);
        }

        roundTimerID = 3;
        StartCoroutine(CircleWordBuilder());
        StartCoroutine(SetupFixeRowChallenge());
    }

    public void SetFastCompletedPoints()
    {
        fastCompletedPoints = true;
    }

    private void ContinuePause()
    {
        chal_time.PauseTimer(false);
    }

    //Extra Effect

    public void AddPointEffect(int maxPoints, Transform target, WordWriteText[] totalWords, float add_speed = 0)
    {
        var rnX = UnityEngine.Random.Range(0f, 30f);
        var cupoint = 0;
        for (var i = 0; i < pointsEffect.Length; i++)
        {
            if (!CheckPointsEffect(i))
            {
                cupoint++;
                var startPosition = totalWords[cupoint - 1].transform.position;
                rnX += 70;
                var isEnd =
                    PointUpdate(i, cupoint, maxPoints, startPosition, target, rnX,
                        add_speed);
                if (isEnd)
                {
                    break;
                }
            }
        }
    }

    public void AddPointEffect(int maxPoints, Transform target, Vector3[] sp_vec)
    {
        var rnX = UnityEngine.Random.Range(0f, 30f);
        var cupoint = 0;
        for (var i = 0; i < pointsEffect.Length; i++)
        {
            if (!CheckPointsEffect(i))
            {
                cupoint++;
                var startPosition = sp_vec[cupoint - 1];
                rnX += 70;
                var isEnd =
                    PointUpdate(i, cupoint, maxPoints, startPosition, target, rnX);
                if (isEnd)
                {
                    break;
                }
            }
        }
    }

    private bool CheckPointsEffect(int id)
    {
        return pointsEffect[id].gameObject.activeSelf;
    }

    private int MaxPointsEffect()
    {
        return pointsEffect.Length;
    }

    /// <summary>
    /// Off and on restarts the particle from its new start. Returns true for the last one.
    /// </summary>
    private bool PointUpdate(int id, int cupoint, int maxPoints, Vector3 startPosition, Transform target, float rndFloat, float add_speed = 0)
    {
        var act = false;
        pointsEffect[id].transform.eulerAngles = new Vector3(rndFloat, rndFloat, -75);
        pointsEffect[id].gameObject.SetActive(false);
        pointsEffect[id].PositionSetup(startPosition + new Vector3(0, 0, -15), target, add_speed);
        pointsEffect[id].gameObject.SetActive(true);
        if (cupoint >= maxPoints)
        {
            act = true;
        }

        return act;
    }

    public void HitPoint_Event()
    {
        var pointAudio = challengeWordsUI.gameObject.GetComponent<AudioSource>();
        PlaySounds(pointAudio, addPointChallenge);
    }

    /// <summary>
    /// Tier by percent: from 20 is tier 0, from 50 tier 1, from 100 tier 2, else -1 with 0 coins.
    /// </summary>
    public scvalve GetPointsScore(int current_point)
    {
        var gScore = new scvalve();
        gScore.id = -1;
        gScore.value = 0;
        if (current_point >= 20)
        {
            gScore.id = 0;
        }

        if (current_point >= 50)
        {
            gScore.id = 1;
        }

        if (current_point >= 100)
        {
            gScore.id = 2;
        }

        gScore.value = GetPointsCoin(gScore.id + 1);
        gScore.full_value = GetPointsFullCoin(gScore.id + 1);
        return gScore;
    }

    /// <summary>
    /// Coins for reaching tiers 1 to 3 (15, 45, 90).
    /// </summary>
    public int GetPointsCoin(int id)
    {
        var n_coins = 0;
        if (id == 1)
        {
            n_coins = 15;
        }

        if (id == 2)
        {
            n_coins = 45;
        }

        if (id == 3)
        {
            n_coins = 90;
        }

        return n_coins;
    }

    /// <summary>
    /// Running total through each tier: 15, 60, 150.
    /// </summary>
    public int GetPointsFullCoin(int id)
    {
        var n_coins = 0;
        if (id == 1)
        {
            n_coins = 15;
        }

        if (id == 2)
        {
            n_coins = 60;
        }

        if (id == 3)
        {
            n_coins = 150;
        }

        return n_coins;
    }

    /// <summary>
    /// Marks and saves the special word at once. Particles fly from one-unit steps around the typed
    /// word, and the coins by length follow 0.85 s later.
    /// </summary>
    public IEnumerator SpecialWordUpdate(int id)
    {
        var coinsAuido = coinsNumberText.gameObject.GetComponent<AudioSource>();
        PlaySounds(coinsAuido, hiddenBookAudio);
        cht_store.mst.specials[id] = true;
        var sp_find = cht_store.mst.specials[id];
        var mainLine_item = sp_allWordLines[id].GetComponent<ItemScript>();
        mainLine_item.eventShow[0].SetActive(!sp_find);
        mainLine_item.eventShow[1].SetActive(sp_find);
        sp_allWordLines[id].WriteLine();
        SaveChallengeData();
        yield return new WaitForEndOfFrame();
        var pointID = sp_allWordLines[id].mainWord.Length;
        Debug.Log(pointID);
        var sp_words = new Vector3[pointID];
        for (var i = 0; i < sp_words.Length; i++)
        {
            sp_words[i] = WriteWordRoot.transform.position + new Vector3((i - 1) * 1, 0, 0);
        }

        AddPointEffect(pointID, specialWordsButton.transform, sp_words);
        yield return new WaitForSeconds(0.85f);
        StartCoroutine(AddCoins(GetSpecialCoins(pointID), specialWordsButton.transform.position + new Vector3(0, 3, 0),
            new Vector3(1, 1, 1), false));
        GameCenter.new_chtag.special++;
        SaveChallengeTags();
    }

    /// <summary>
    /// Fills an ArrayList with maxLen random ints in 0..99998, sorts them descending with
    /// myReverserClass and logs them.
    /// </summary>
    public void SetRandomClass(int maxLen)
    {
        var snProp = new scvalve[maxLen];
        var sArray = new ArrayList();
        for (var j = 0; j < snProp.Length; j++)
        {
            var myRand = UnityEngine.Random.Range(0, 99999);
            sArray.Add(myRand);
        }

        IComparer myReverse = new myReverserClass();
        sArray.Sort(myReverse);
        PrintIndexAndValues(sArray);
    }

    public void PrintIndexAndValues(IEnumerable myList)
    {
        var index = 0;
        foreach (var i in myList)
        {
            index++;
            Debug.Log("\t[{0}]:\t{1} " + index + " , " + i);
        }
    }

    /// <summary>
    /// Collects the hidden words of levels 1 to fakeLevel - 1 so finding one again is reported as
    /// already found.
    /// </summary>
    public void SetupHiddenWordsAsset()
    {
        if (GameCenter.hiddenWordsArray == null)
        {
            return;
        }

        for (var i = 0; i < fakeLevel - 1; i++)
        {
            if (GameCenter.hiddenWordsArray.levels[i].words != null)
            {
                hiddenList.AddRange(GameCenter.hiddenWordsArray.levels[i].words);
            }
        }

        Debug.Log("[Load Hidden Words From Asset] [Level " + fakeLevel + "]");
    }

    public bool CheckingHiddenWords(string findWord_a, string findWord_b)
    {
        var act = false;
        if (hiddenList.Contains(findWord_a) || hiddenList.Contains(findWord_b))
        {
            act = true;
        }

        return act;
    }

    /// <summary>
    /// Shows the day's message once; texts shorter than 3 chars are ignored.
    /// </summary>
    private IEnumerator SetMessageNotification()
    {
        if (string.IsNullOrEmpty(GameCenter.groupMessage) || GameCenter.groupMessage.Length < 3)
        {
            yield break;
        }

        yield return new WaitForSeconds(1.25f);
        var mOption = new msgClass();
        mOption.cancel_button = false;
        mOption.message_id = "NullClick";
        mOption.title_text = "پیام امروز";
        mOption.ok_button_text = "قبول";
        mOption.description_text = GameCenter.groupMessage;
        MessageScript._message.ShowNewMessage(mOption);
        GameCenter.groupMessage = string.Empty;
    }

    public void send_chappter_detail()
    {
        var str_s = "Level = " + fakeLevel;
        GameCenter.OnSendAnalyticsEvent(str_s, "current_levels");
    }

    public void start_store_time()
    {
        first_time_store = Time.unscaledTime;
    }

    /// <summary>
    /// Buckets whole minutes since the level's start: 7 minutes fall in "5-10 Min".
    /// </summary>
    public void send_time_detail()
    {
        var str_s = "Level = " + fakeLevel;
        var dt_s = (int) (Time.unscaledTime - first_time_store) / 60;
        var ch_s = "-1 Min";
        if (dt_s < 1)
        {
            ch_s = "-1 Min";
        }

        if (dt_s >= 1 && dt_s < 2)
        {
            ch_s = "1-2 Min";
        }

        if (dt_s >= 2 && dt_s < 5)
        {
            ch_s = "2-5 Min";
        }

        if (dt_s >= 5 && dt_s < 10)
        {
            ch_s = "5-10 Min";
        }

        if (dt_s >= 10 && dt_s < 20)
        {
            ch_s = "10-20 Min";
        }

        if (dt_s >= 20 && dt_s < 30)
        {
            ch_s = "20-30 Min";
        }

        if (dt_s >= 30 && dt_s < 45)
        {
            ch_s = "30-45 Min";
        }

        if (dt_s >= 45 && dt_s < 60)
        {
            ch_s = "45-1h Min";
        }

        if (dt_s >= 60 && dt_s < 90)
        {
            ch_s = "1h-1.5h Hour";
        }

        if (dt_s >= 90 && dt_s < 120)
        {
            ch_s = "1.5h-2h Hour";
        }

        if (dt_s >= 120 && dt_s < 180)
        {
            ch_s = "2h-3h Hour";
        }

        if (dt_s >= 180 && dt_s < 300)
        {
            ch_s = "2h-5h Hour";
        }

        if (dt_s >= 300)
        {
            ch_s = "+5h Hour";
        }

        GameCenter.OnSendAnalyticsEvent(str_s, "Time : " + ch_s);
        GameCenter.OnSendAnalyticsEvent("Time", "Time : " + ch_s);
        GameCenter.OnSendAnalyticsEvent("Time", "Time : " + ch_s + " " + str_s);
    }

    public void send_shop_detail(string shop_id)
    {
        var str_s = "Level = " + fakeLevel;
        GameCenter.OnSendAnalyticsEvent(str_s, shop_id);
        GameCenter.OnSendAnalyticsEvent("Shop", shop_id);
        GameCenter.OnSendAnalyticsEvent("Shop", InAppScript._inapp.bazaarBillingSupport().ToString());
        GameCenter.OnSendAnalyticsEvent("Shop", shop_id + "_" + str_s);
    }

    /// <summary>
    /// Only the listed keys send events.
    /// </summary>
    public void send_challenge_detail(string str_da)
    {
        var str_s = "Challenge";
        if (str_da == "win")
        {
            GameCenter.OnSendAnalyticsEvent(str_s, "win");
        }

        if (str_da == "lost")
        {
            GameCenter.OnSendAnalyticsEvent(str_s, "lost");
            GameCenter.OnSendAnalyticsEvent(str_s, "lost : " + GameCenter.new_chtag.re_lost);
        }

        if (str_da == "replay_today")
        {
            GameCenter.OnSendAnalyticsEvent(str_s, "replay_today : " + GameCenter.new_chtag.re_today);
        }

        if (str_da == "replay_pay")
        {
            GameCenter.OnSendAnalyticsEvent(str_s, "replay_pay");
            GameCenter.OnSendAnalyticsEvent(str_s, "replay_pay : " + GameCenter.new_chtag.re_today_pay);
        }

        if (str_da == "repray_free")
        {
            GameCenter.OnSendAnalyticsEvent(str_s, "repray_free");
            GameCenter.OnSendAnalyticsEvent(str_s, "repray_free : " + GameCenter.new_chtag.re_today_free);
        }
    }

    /// <summary>
    /// Counts hints per level or per challenge day and sends them with the hint price.
    /// </summary>
    public void send_hint_detail()
    {
        var str_s = "Level = " + fakeLevel;
        var hint_coins = hintCoins;
        if (GameCenter.challengeTimer)
        {
            str_s = "Challenge";
            var ghint_ch = PlayerPrefs.GetInt("ghint_ch", 0);
            ghint_ch++;
            PlayerPrefs.SetInt("ghint_ch", ghint_ch);
            GameCenter.OnSendAnalyticsEvent(str_s, "hint_challenge_" + hint_coins);
            GameCenter.OnSendAnalyticsEvent(str_s, "hint_challenge_" + hint_coins + " : " + ghint_ch);
        }
        else
        {
            //##### Send Hint
            var ghint = PlayerPrefs.GetInt("ghint", 0);
            ghint++;
            PlayerPrefs.SetInt("ghint", ghint);
            GameCenter.OnSendAnalyticsEvent(str_s, "hint_" + hint_coins);
            GameCenter.OnSendAnalyticsEvent(str_s, "hint_" + hint_coins + " : " + ghint);
            GameCenter.OnSendAnalyticsEvent("Hint", "hint_" + hint_coins + "_Level " + fakeLevel);
        }

        GameCenter.OnSendAnalyticsEvent("Hint", "hint_" + hint_coins);
    }

    public void send_share_detail(string share_mode)
    {
        var str_s = "Level = " + fakeLevel;
        if (GameCenter.challengeTimer)
        {
            str_s = "Challenge";
            GameCenter.OnSendAnalyticsEvent(str_s, share_mode);
        }
        else
        {
            GameCenter.OnSendAnalyticsEvent(str_s, share_mode);
        }

        GameCenter.OnSendAnalyticsEvent("Share", share_mode);
        GameCenter.OnSendAnalyticsEvent("Share", share_mode + " " + str_s);
    }

    public void send_videoad_detail(int mode)
    {
        var str_s = "Level = " + fakeLevel;
        if (mode == 1)
        {
            GameCenter.OnSendAnalyticsEvent("VideoAd", "video_ad");
            GameCenter.OnSendAnalyticsEvent(str_s, "video_ad = " + str_s);
        }
        else
        {
            GameCenter.OnSendAnalyticsEvent("VideoAd", "video_ad_challenge");
        }
    }

    //#### Reserved Sorting Container
    public class myReverserClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return new CaseInsensitiveComparer().Compare(y, x);
        }
    }
}

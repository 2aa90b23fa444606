// The start: stands in for the three Unity scene files that are not written. Each scene creates its
// root components, names the few values and prefabs the code cannot do without, and lets the engine
// stand-in fill every other serialized reference with a new child object.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        /// <summary>The panels and effects that start hidden; show names those that are open.</summary>
        public static readonly System.Collections.Generic.HashSet<GameObject> panels = new System.Collections.Generic.HashSet<GameObject>();

        /// <summary>The components whose methods the scenes' buttons call.</summary>
        public static readonly Type[] buttonTargets = { typeof(GameManager), typeof(MessageScript) };

        private static GameObject inAppPrefab, musicPrefab;

        public static void Register()
        {
            Player.scenes[0] = StartUp;
            Player.scenes[1] = () => Play(true);
            Player.scenes[2] = () => Play(false);
        }

        // Scene 0: the managers that live for the whole run, and the fast start.
        private static void StartUp()
        {
            Root<FastStartScript>("FastStart").fastLevelLoadID = 2;
            Root<GameControllerExample>("Notifications");
            var startup = Root<StartupGame>("StartupGame");
            Hide(startup, "fadePanel");
            Root<GameShared>("GameShared");
        }

        // Scene 1 is the menu and scene 2 the play scene; both are driven by GameManager.
        private static void Play(bool menu)
        {
            panels.RemoveWhere(panel => panel == null);
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            var message = Root<MessageScript>("MessageScript");
            Hide(message, "messagePanel");
            // The coins line belongs to the coins part of the message, which the message shows on demand.
            message.messagePanel.mainTextV2UI.transform.SetParent(message.messagePanel.eventShow[0].transform, false);

            // The ad manager lives for the whole run from the first game scene: it starts with a game
            // interface to read (MobileAds.Start, RequestBannerAd), and wakes before GameManager uses it.
            if (MobileAds.mobile_ads == null)
                Root<MobileAds>("MobileAds");
            var gm = new GameObject("GameManager").AddComponent<GameManager>();
            gm.mainMenu = menu;
            // The prefabs, made once: the purchase object, and the music player that lives for the whole run.
            if (inAppPrefab == null)
            {
                inAppPrefab = Player.Prefab("_InAppPurchase");
                inAppPrefab.AddComponent<InAppScript>();
                musicPrefab = Player.Prefab("__MusicManager");
                musicPrefab.AddComponent<AudioSource>().loop = true;
                var musicScript = musicPrefab.AddComponent<AudioScript>();
                musicScript.audioType = audioTy.Music;
                musicScript.dontDestroy = true;
                Player.Fill(musicPrefab);
            }
            gm._inAppPurchase = inAppPrefab;
            gm.musicManager = musicPrefab;
            gm.curvedLine = new GameObject("curvedLine");
            gm.curvedLine.transform.SetParent(gm.transform, false);
            gm.curvedLine.AddComponent<CurvedLineRenderer>();
            gm.lineRender = gm.curvedLine.GetComponent<LineRenderer>();
            Player.Fill(gm.gameObject);
            // The row templates hold the row script; the code builds each row's cells.
            gm.mainRowLine.AddComponent<WordLineScript>();
            gm.sp_mainRowLine.gameObject.AddComponent<WordLineScript>();

            // The letter tile: its collider, on the letter that moves out to the circle, is tagged Words
            // and its Transfer points at the tile.
            var tile = gm.circleWordScript.gameObject;
            var collider = new GameObject("Collider");
            collider.transform.SetParent(gm.circleWordScript.mainWord.transform, false);
            collider.tag = "Words";
            collider.AddComponent<Collider>();
            collider.AddComponent<Transfer>().trans_root = tile;

            // The chapter panel's chest (its button opens it), and the chapter and level items, each
            // its own button, which the list locks by turning it off.
            new GameObject("chapterChest").transform.SetParent(gm.chapterCompletedPanel.transform, false);
            foreach (var item in new[] { gm.chapterManager.newChapter, gm.chapterManager.levelChapterUI.eventShow[1].GetComponent<ItemScript>() })
                item.buttonItem = item.gameObject.AddComponent<UnityEngine.UI.Button>();
            gm.chapterManager.content.SetParent(gm.chapterManager.chapterRoot.transform, false);
            // The special words' rows are the special-word list's content.
            gm.sp_parent.SetParent(gm.specialWordsListPanel.transform, false);

            // Templates, panels and effects that the code shows with SetActive(true) start hidden.
            Hide(gm, "tutorialsPanel challengeTutorial gameShopPanel askFriendsButton freeHintsButton specialWordsButton "
                + "coinsFake coinsNumberEffect circleWordScript WriteWordRoot curvedLine mainWordRows mainAnswerChallengePanel "
                + "mainAnswerChallengeHelpPanel mainRowLine specialWordsListPanel sp_mainRowLine sp_mainWordText dailyChallenge_menu "
                + "completedPanel levelCompletedButton chapterCompletedPanel addCoinsEffect mainChestOpen tutorialOpenChest "
                + "dailyBonusPanel alreadyWordAlarm startStepAlarm lessCoinsAlarm hiddenWordsUI hiddenWordsPanel findingWordsPanel "
                + "challengeWordsUI lastChallengePanelUI challengeCompletedPanel pointsEffect hitEffect gameRatePanel clickOff "
                + "loadingDisplayPanel loadingDisplayPanelB pauseMenu hintOffer newUpdateButton naitveAdsPanel naitveAds2Panel "
                + "televisionButton dictionaryPanel");
            Hide(gm.chapterManager, "chapterRoot loadingUI newChapter levelChapterUI levels");
            if (menu)
                Hide(gm, "mainAnswerPanel circleWordParent levelNumberText WriteWordText");
            else
                Hide(gm.chapterManager, "mainRoot");
            Hide(gm, "challengeButton", !menu);
            // The daily bonus chest: its button hands itself to DailyBonusUpdate.
            new GameObject("dailyBonusChest").transform.SetParent(gm.dailyBonusPanel.transform, false);

            // Windows that the back key closes.
            foreach (var window in Objects(gm, "tutorialsPanel challengeTutorial gameShopPanel pauseMenu hiddenWordsPanel "
                + "dailyBonusPanel specialWordsListPanel dailyChallenge_menu dictionaryPanel"))
                window.AddComponent<EscapeScipt>();
            foreach (var window in Objects(gm.chapterManager, "chapterRoot levelChapterUI"))
                window.AddComponent<EscapeScipt>();
        }

        private static T Root<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            var c = go.AddComponent<T>();
            Player.Fill(go);
            return c;
        }

        private static void Hide(object owner, string fields, bool hide = true)
        {
            foreach (var go in Objects(owner, fields))
            {
                go.SetActive(!hide);
                if (hide)
                    panels.Add(go);
            }
        }

        // The objects held by the named fields (every element of an array field).
        private static System.Collections.Generic.IEnumerable<GameObject> Objects(object owner, string fields)
        {
            foreach (var field in fields.Split(' '))
            {
                var value = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
                foreach (var item in value is Array array ? array : new[] { value })
                    yield return item as GameObject ?? ((Component)item).gameObject;
            }
        }
    }
}

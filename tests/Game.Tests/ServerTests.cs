/*
 * Covers behaviour driven by the server settings file: the announcement, the hint offer, video
 * rewards, the update push and ad placement. Player seeds a GameRun at an absolute level with
 * given coins and flags. Server writes a changed copy of the settings under the player's data
 * folder and returns that folder. Play points the run at a folder for one script, then clears it.
 * Most assertions split the screen text on a line every show contains, so each piece holds one
 * show.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// Path of the settings file, relative both to the shipped server folder in the test output
        /// and to the folder Server writes.
        /// </summary>
        private const string Settings = "messages.example/server/messages/fn_message.json";

        [Fact]
        public void SettingsShowTheAnnouncementOnceAndItsButtonOpensTheAddress()
        {
            using (var game = Player(10))
            {
                // An empty date leaves the announcement unseen.
                game.Seed("gdstr", "");
                var first = game.Play("wait 3", "show", "tap MessageScript.Button_Ok messagePanel");
                Assert.Contains("MessageScript/messagePanel/textUI: خبر تازه", first);
                Assert.Contains("MessageScript/messagePanel/extraTextUI_3: سلام! فصل‌های تازه‌ی فندق در راه است.", first);
                // Tapping OK logs the address being opened.
                Assert.Contains("open: https://cafebazaar.ir/app/com.evrevio.fandogh", first);
                Assert.DoesNotContain("newUpdateButton (open)", first);
                // The second run no longer shows the announcement.
                Assert.DoesNotContain("messagePanel (open)", game.Play("wait 3", "show"));
            }
        }

        [Fact]
        public void HintOfferLowersThePriceCountsDownAndEnds()
        {
            using (var game = Player(10))
            {
                // Splitting on the version line gives one show per piece: before the hint, after
                // it, after the offer has run out, and after a hint at full price.
                var shows = game.Play("tap GameManager.StartGame", "wait 3", "show", "tap GameManager.DisplayAWord", "show",
                    "wait 125", "show", "tap GameManager.DisplayAWord", "show").Split("lastVersionText");
                Assert.Contains("GameManager/hintOffer/mainTextUI: 90", shows[0]);
                // The countdown first reads 01:5x.
                Assert.Contains("GameManager/hintOffer/textUI: 01:5", shows[0]);
                // 500 - 90 = 410.
                Assert.Contains("GameManager/coinsNumberText: 410", shows[1]);
                // After the 125 wait the offer is gone.
                Assert.DoesNotContain("hintOffer", shows[2]);
                // Full price now applies: 410 - 120 = 290.
                Assert.Contains("GameManager/coinsNumberText: 290", shows[3]);
                Assert.Contains("\"endTime\":true", game.Saved("offst"));
            }

            // On a Persian device the offer's end date reads back as it was saved, so the offer runs.
            using (var game = Player(10))
            {
                game.Culture = "fa_IR.UTF-8";
                Assert.Contains("GameManager/hintOffer/mainTextUI: 90", game.Play("tap GameManager.StartGame", "wait 3", "show"));
            }
        }

        [Fact]
        public void HintVideoPaysFortyCoinsAndChallengeVideoStartsAFreeReplay()
        {
            // Absolute level 41 is chapter 4, level 5.
            using (var game = Player(41))
            {
                var shows = game.Play("wait 8", "show", "tap GameManager.FreeHints", "tap MessageScript.Button_Ok messagePanel",
                    "wait 2", "show", "wait 30", "tap GameManager.Menu_OpenDailyChallenge", "tap GameManager.FreeReplayChallenge",
                    "tap MessageScript.Button_Ok messagePanel", "wait 5", "show").Split("lastVersionText");
                Assert.Contains("GameManager/freeHintsButton (open)", shows[0]);
                Assert.Contains("MessageScript/messagePanel/eventShow_0/mainTextV2UI: +40", shows[1]);
                // 500 + 40 = 540.
                Assert.Contains("GameManager/coinsNumberText: 540", shows[1]);
                Assert.Contains("GameManager/challengeWordsUI (open)", shows[2]);
                // The challenge replay costs nothing, so coins stay at 540.
                Assert.Contains("GameManager/coinsNumberText: 540", shows[2]);
                // ch_tag is read raw and holds plain text.
                Assert.Contains("\"re_video\":1", (string)game.Pref("ch_tag"));
            }
        }

        [Fact]
        public void MissingSettingsOrAFullVideoCapOfferNoVideoAndOldBuildsGetTheUpdatePush()
        {
            using (var game = Player(41))
            {
                // This server folder has no settings in it.
                var missing = Play(game, Path.Combine(game.DataDir, "none"), "wait 8", "show", "tap GameManager.StartGame",
                    "wait 3", "tap GameManager.DisplayAWord");
                Assert.DoesNotContain("freeHintsButton (open)", missing);
                Assert.DoesNotContain("hintOffer", missing);
                Assert.DoesNotContain("messagePanel (open)", missing);
                // Without settings there is no offer, so the hint costs 120: 500 - 120 = 380.
                Assert.Equal("380", game.Saved("coins"));

                // With dvt at 10 the free-hint button stays hidden.
                game.Seed("dvt", 10);
                Assert.DoesNotContain("freeHintsButton (open)", game.Play("wait 8", "show"));

                // An older build reads old_message, which has no offer and pushes the update.
                var old = Play(game, Server(game, "last_version", "Version 2.0"), "wait 3", "show", "tap GameManager.StartGame", "show");
                Assert.Contains("GameManager/newUpdateButton (open)", old);
                Assert.DoesNotContain("hintOffer", old);
                Assert.Contains("MessageScript/messagePanel/textUI: بروز رسانی جدید!", old);
            }
        }

        [Fact]
        public void BannersAndEveryThirdLevelsFullScreenAdStartAtTheServersLevelAndSpareAPayingPlayer()
        {
            // Levels 19 to 22, each finished and left by its next-level button; the ad banners start at 20.
            var commands = new[] { "wait 3", "tap GameManager.StartGame", "wait 3", "swipe شام", "swipe میش", "swipe نیش",
                "swipe ماشین", "wait 4", "show", "tap GameManager.NextMainLevels", "wait 3", "swipe بیت", "swipe سنت",
                "swipe بستن", "swipe نیست", "swipe بستنی", "wait 4", "show", "tap GameManager.OnNativeClick",
                "tap GameManager.NextMainLevels", "wait 3", "swipe تک", "swipe ترک", "swipe کور", "swipe تور", "swipe کبوتر",
                "wait 4", "tap GameManager.NextMainLevels", "wait 100", "open naitveAds2Panel", "show",
                "tap GameManager.OnNativeClick2", "close naitveAds2Panel", "swipe پند", "swipe دره", "swipe پرده", "swipe پرنده",
                "wait 4", "tap GameManager.NextMainLevels", "wait 3", "tap GameManager.GoToMenu", "wait 4", "show" };
            using (var game = Player(19))
            {
                // Each show from its coins line on, where the ad panels come last.
                var shows = game.Play(commands).Split("GameManager/coinsNumberText:");
                Assert.Contains("GameManager/completedPanel (open)", shows[1]);
                Assert.DoesNotContain("naitveAdsPanel", shows[1]);
                Assert.Contains("GameManager/naitveAdsPanel/mainTextV2UI: Test ad", shows[2]);
                Assert.Contains("GameManager/naitveAdsPanel/textUI: Test ad description", shows[2]);
                Assert.Contains("GameManager/naitveAdsPanel/mainTextUI: Open", shows[2]);
                Assert.Contains("GameManager/televisionButton (open)", shows[3]);
                Assert.Contains("GameManager/naitveAds2Panel/textUI: Test ad", shows[3]);
                Assert.Contains("GameManager/naitveAdsPanel/mainTextV2UI: Test ad", shows[4]);
                // One click on each banner, two in all.
                Assert.Equal(2, game.Log.Split("Tapsell: native banner clicked").Length - 1);
                // One full-screen ad, once levels 20, 21 and 22 are completed.
                var ads = game.Log.Split("Open Ads!");
                // Two pieces mean exactly one occurrence; the log before it already shows allLv at
                // 23, so the ad came after level 22 was done.
                Assert.Equal(2, ads.Length);
                Assert.Contains("\"allLv\":23", ads[0]);
            }
            using (var game = Player(19))
            {
                // With a purchase flag set, the same script shows no ad of any kind.
                game.Seed("purcu", 1);
                var screen = game.Play(commands);
                Assert.DoesNotContain("Test ad", screen);
                Assert.DoesNotContain("televisionButton", screen);
                Assert.DoesNotContain("Open Ads!", game.Log);
                Assert.DoesNotContain("native banner clicked", game.Log);
            }
        }

        // A player at this absolute level (chapters of twelve) with 500 coins, no chest due, who has seen
        // the announcement and the challenge tutorial.
        internal static GameRun Player(int level, int coins = 500)
        {
            var game = new GameRun();
            // Chapter and level within it come from the absolute level, e.g. 19 gives (18 / 12) +
            // 1 = 2 and 18 % 12 + 1 = 7.
            game.SeedProgress((level - 1) / 12 + 1, (level - 1) % 12 + 1, level, coins);
            game.Seed("dtr", "12/31/2099 00:00:00", true);
            game.Seed("gdstr", "2024-01-01 00:00:00");
            game.Seed("cht_name", "{ }", true);
            return game;
        }

        // A copy of the shipped settings with one value of new_message changed, under the player's data folder.
        internal static string Server(GameRun game, string key, JToken value)
        {
            var dir = Path.Combine(game.DataDir, "server");
            var file = Path.Combine(dir, Settings);
            // Reads the settings shipped beside the test binaries.
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server", Settings)));
            // Only the new_message block is edited; everything else is written back as read.
            settings["new_message"][key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, settings.ToString());
            return dir;
        }

        // GameRun.Play with the game server stand-in answering from serverDir.
        internal static string Play(GameRun game, string serverDir, params string[] commands)
        {
            game.ServerDir = serverDir;
            try
            {
                return game.Play(commands);
            }
            finally
            {
                // Cleared in finally, so later Play calls on this run no longer use the folder
                // even if this one throws.
                game.ServerDir = null;
            }
        }
    }
}

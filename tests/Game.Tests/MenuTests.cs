/*
 * Checks the main menu by running the game as a separate process on seeded saves, then reading its
 * printed screens, its log and its prefs file. Menu seeds each player before the first Play with
 * progress at an absolute level, a fixed gdstr value and a daily chest time. Later runs on the
 * same GameRun keep what earlier runs saved, and the chest, toggle and rating tests depend on
 * that. Runs with several screens split their output at lastVersionText, which ends each show's
 * printout.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        private const string Chest = "GameManager/dailyBonusPanel (open)";
        private const string Quit = "MessageScript/messagePanel/textUI: تایید خروج";

        [Fact]
        public void DailyChestPaysCoinsAndSetsTheNextChestADayLater()
        {
            using (var game = Menu(8, chestDue: true))
            {
                var shown = game.Play("wait 1", "show", "tap GameManager.DailyBonusUpdate dailyBonusChest", "wait 5", "show");
                Assert.Contains(Chest, shown);
                // Menu keeps SeedProgress's 200 starting coins, so this range means the chest paid
                // between 10 and 104 coins.
                Assert.InRange(int.Parse(game.Saved("coins")), 210, 304);
                Assert.Contains("GameManager/coinsNumberText: " + game.Saved("coins"), shown);
                var next = DateTime.Parse(game.Saved("dtr"), CultureInfo.InvariantCulture);
                // The next chest is set one day after opening. The 23.9-hour lower bound leaves
                // room for the time the run itself takes.
                Assert.InRange(next, DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
                // dbc counts opened chests. LinksOpenTheirAddresses shows the same key printed as
                // Days in the support email.
                Assert.Equal(1, (int)game.Pref("dbc"));
                // The chest's reminder is scheduled as notification #1 for the day of the next
                // chest.
                Assert.Contains("LocalNotification: #1 due " + next.ToString("yyyy-MM-dd"), game.Log);
            }

            // On a Persian device the chest just opened is not offered again at the next start.
            using (var game = Menu(8, chestDue: true))
            {
                // Culture applies to every later Play, so both runs below use the Persian locale.
                game.Culture = "fa_IR.UTF-8";
                game.Play("wait 1", "tap GameManager.DailyBonusUpdate dailyBonusChest", "wait 5");
                Assert.DoesNotContain(Chest, game.Play("wait 1", "show"));
            }
        }

        [Fact]
        public void DailyChestIsNotOfferedBeforeLevelEightNorBeforeItsTime()
        {
            // At level 7 the chest is not offered even though its time has passed. The level-8
            // player below has the chest due two hours ahead, so it is not offered either.
            using (var game = Menu(7, chestDue: true))
                Assert.DoesNotContain(Chest, game.Play("wait 1", "show"));
            using (var game = Menu(8))
                Assert.DoesNotContain(Chest, game.Play("wait 1", "show"));
        }

        [Fact]
        public void SoundAndMusicTogglesAreSavedAndRestored()
        {
            using (var game = Menu(5))
            {
                // One tap each turns music and sound off from their starting on state, and both
                // are saved as 0.
                game.Play("wait 1", "tap GameManager.MusicSettings musicSetting", "tap GameManager.SoundSettings soundSetting");
                Assert.Equal(0, (int)game.Pref("musc"));
                Assert.Equal(0, (int)game.Pref("sfxc"));
                // Restored off, the music toggle turns back on at the next tap.
                game.Play("wait 1", "tap GameManager.MusicSettings musicSetting");
                Assert.Equal(1, (int)game.Pref("musc"));
                // Sound was not tapped in the second run, so its restored off state still holds.
                Assert.Equal(0, (int)game.Pref("sfxc"));
            }
        }

        [Fact]
        public void BackClosesTheNewestWindowThenAsksToQuitAndOkQuits()
        {
            using (var game = Menu(8, chestDue: true))
            {
                // The first back closes the shop over the chest, so shows[0] still has the chest.
                // The next back closes the chest and the third asks to quit, as shows[1] shows. Ok
                // then ends the game, so the last show prints nothing and the split yields three
                // parts.
                var shows = game.Play("wait 1", "tap GameManager.OpenShop", "back", "show", "back", "back", "show",
                    "tap MessageScript.Button_Ok messagePanel", "show").Split("lastVersionText");
                Assert.Contains(Chest, shows[0]);
                Assert.DoesNotContain("gameShopPanel (open)", shows[0]);
                Assert.DoesNotContain(Chest, shows[1]);
                Assert.Contains(Quit, shows[1]);
                Assert.Equal(3, shows.Length);
            }
        }

        [Fact]
        public void WindowsOpenAndCloseAsTheScenesButtonsDoAndLeaveTheBackKeysList()
        {
            using (var game = ServerTests.Player(19))
            {
                // The four shows capture, in order: the hidden words panel open; the pause menu,
                // after back closed that panel; no pause menu, after a second back; and the quit
                // question, because the shop closed by its own button no longer takes the back
                // key.
                var shows = game.Play("wait 3", "tap GameManager.StartGame", "wait 3", "swipe ناشی", "wait 3",
                    "open hiddenWordsPanel", "tap GameManager.OpenHiddenWords true", "show", "back", "open pauseMenu", "show",
                    "back", "show", "tap GameManager.OpenShop", "tap GameManager.CloseShop", "close gameShopPanel", "back",
                    "show").Split("lastVersionText");
                Assert.Contains("GameManager/hiddenWordsPanel/textUI: 1/5", shows[0]);
                Assert.Contains("GameManager/hiddenWordsPanel/mainTextUI: +10", shows[0]);
                Assert.Contains("GameManager/pauseMenu (open)", shows[1]);
                Assert.DoesNotContain("hiddenWordsPanel (open)", shows[1]);
                Assert.DoesNotContain("pauseMenu (open)", shows[2]);
                Assert.Contains(Quit, shows[3]);
            }

            // A player who has not seen the challenge's tutorial: it waits over the paused clock for its start button.
            using (var game = Menu(34, chapter: 3))
            {
                var shows = game.Play("wait 3", "tap GameManager.StartChallengeTutorial", "wait 2",
                    "tap GameManager.Menu_OpenDailyChallenge", "tap GameManager.Menu_StartDailyChallenge",
                    "tap MessageScript.Button_Ok messagePanel", "wait 4", "show", "tap GameManager.StartChallengeAfterTutorial",
                    "close tutorialsPanel_5", "wait 3", "show", "open specialWordsListPanel", "show").Split("lastVersionText");
                Assert.Contains("GameManager/tutorialsPanel_5 (open)", shows[0]);
                Assert.DoesNotContain("tutorialsPanel_5", shows[1]);
                // This prefix matches any time from 01:20 to 01:29, so the seconds spent waiting
                // do not make the check fail.
                Assert.Contains("GameManager/challengeWordsUI/textUI: 01:2", shows[1]);
                Assert.DoesNotContain("RowLine_01", shows[1]);
                Assert.Contains("GameManager/specialWordsListPanel/sp_parent/RowLine_01/textUI: +", shows[2]);
            }
        }

        [Fact]
        public void BackOrCancelOnTheQuitQuestionKeepsTheGame()
        {
            using (var game = Menu(5))
            {
                // From the plain menu, one back asks to quit and a second back removes the
                // question, as Cancel also does. Only the single back before the last show leaves
                // the question up.
                var shows = game.Play("wait 1", "back", "back", "show", "back", "tap MessageScript.Button_Cancel messagePanel",
                    "show", "back", "show").Split("lastVersionText");
                Assert.DoesNotContain(Quit, shows[0]);
                Assert.DoesNotContain(Quit, shows[1]);
                Assert.Contains(Quit, shows[2]);
            }
        }

        [Fact]
        public void RewardAndChapterSharesWriteTheirImages()
        {
            using (var game = Menu(12))
            {
                game.Seed("hwc", "{\"a\":5,\"b\":1}", true);
                game.Seed("hwrew", 1);
                var shown = game.Play("tap GameManager.StartGame", "tap GameManager.CollectReward true", "wait 3",
                    "swipe مار", "swipe دام", "swipe مرد", "swipe مادر", "wait 3", "show",
                    "tap GameManager.NextLevelAndShared", "wait 2", "show");
                // Each share leaves an image file in the data folder and a line in the log.
                Assert.True(File.Exists(Path.Combine(game.DataDir, "fandogh_logo.png")));
                // 217 is the 200 seeded coins plus 17 earned during the run.
                Assert.Equal("217", game.Saved("coins"));
                Assert.Contains("GameManager/chapterCompletedPanel (open)", shown);
                Assert.True(File.Exists(Path.Combine(game.DataDir, "fandogh_screen1.png")));
                Assert.Contains("Share / game_share", game.Log);
                Assert.Contains("Share / chapter_share", game.Log);
                // Level 12 is the last of chapter 1's twelve levels, so finishing it opens the
                // chapter panel and moves the player on to level 13.
                Assert.Contains("GameManager/levelNumberText: 13", shown);
            }
        }

        [Fact]
        public void LinksOpenTheirAddresses()
        {
            using (var game = Menu(9))
            {
                // The support email prints this dbc value of 3 as Days: 3.
                game.Seed("dbc", 3);
                var shown = game.Play("wait 1", "tap GameManager.OpenInstagram", "tap GameManager.SendEmail",
                    "tap GameManager.RateTheGame true", "tap GameManager.OpenApp");
                Assert.Contains("open: instagram://user?username=example_game_studio", shown);
                Assert.Contains("open: mailto:support@wordgame.example?subject=Fandoogh Game 1.0&body=GUID: " + game.Saved("guid")
                    + "\nLevel: 9 Days: 3", shown.Replace("\r", ""));
                Assert.Contains("open: bazaar://details?id=com.evrevio.fandogh&action=rate", shown);
                // The trailing newline tells the plain app link apart from the rating link, which
                // continues with &action=rate.
                Assert.Contains("open: bazaar://details?id=com.evrevio.fandogh\n", shown.Replace("\r", ""));
                Assert.Equal(1, (int)game.Pref("rateOk"));
            }
        }

        [Fact]
        public void RatingIsAskedAtTheEndOfChapterTwoAndLaterOpensNothing()
        {
            // Menu(24, 2) places the player at level 12, the last level of chapter 2. Finishing it
            // shows the rating panel in place of the completed panel.
            using (var game = Menu(24, 2))
            {
                var shows = game.Play("tap GameManager.StartGame", "wait 2", "swipe نو", "swipe رو", "swipe نور", "swipe روز",
                    "swipe زور", "swipe نوروز", "wait 3", "show", "tap GameManager.RateTheGame false", "show").Split("lastVersionText");
                Assert.Contains("GameManager/gameRatePanel (open)", shows[0]);
                Assert.DoesNotContain("completedPanel (open)", shows[0]);
                Assert.Contains("GameManager/chapterCompletedPanel (open)", shows[1]);
                Assert.DoesNotContain("open: ", shows[1]);
                Assert.Equal(3, (int)game.Pref("rateN"));
            }
        }

        [Fact]
        public void StartUpSchedulesTheComeBackNotification()
        {
            using (var game = Menu(5))
            {
                game.Play("wait 1");
                // At start-up the game first cancels notification #2, then schedules it six days
                // ahead; the log must show the two lines in that order.
                var due = DateTime.Now.AddDays(6).ToString("yyyy-MM-dd");
                Assert.Contains("LocalNotification: #2 cancelled\nLocalNotification: #2 due " + due, game.Log.Replace("\r", ""));
            }
        }

        // A player at the given absolute level, in its chapter of twelve, who has seen the server message
        // and whose next daily chest is due a minute ago or in two hours.
        private static GameRun Menu(int level, int chapter = 1, bool chestDue = false)
        {
            var game = new GameRun();
            // The level within the chapter is the absolute level minus twelve for each earlier
            // chapter. For example, 34 in chapter 3 gives 34 - 24 = 10.
            game.SeedProgress(chapter, level - 12 * (chapter - 1), level);
            game.Seed("gdstr", "2024-01-01 00:00:00");
            // A time a minute ago makes the chest due at start. A time two hours ahead keeps it
            // from being offered.
            var due = chestDue ? DateTime.Now.AddMinutes(-1) : DateTime.Now.AddHours(2);
            // The time is written with the invariant culture, which matches how the chest test
            // parses dtr.
            game.Seed("dtr", due.ToString(CultureInfo.InvariantCulture), true);
            return game;
        }
    }
}

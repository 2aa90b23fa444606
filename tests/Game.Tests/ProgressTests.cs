/*
 * Checks level and chapter progress: finishing a chapter, reaching the end of the shipped levels,
 * the chapter list and replays, locked entries, and hidden-word tiers. Each test seeds progress
 * and found words, plays a command script through GameRun, then checks the screen text and the
 * values read back through Saved. Most checks use the gjs progress record whose fields
 * SeedProgress writes. Found marks a level's words as already found, so one swipe finishes the
 * level.
 */
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void ChapterEndShowsThePanelItsChestPaysAndNextOpensTheNextChapter()
        {
            using (var game = new GameRun())
            {
                // Level 12 is the last of chapter 1's twelve.
                game.SeedProgress(1, 12, 12);
                // With words 0 to 2 already found, swiping مادر finishes the level and with it the
                // chapter.
                Found(game, 12, "0,1,2");
                var screen = game.Play("wait 2", "tap GameManager.StartGame", "wait 3", "back", "swipe مادر", "wait 3",
                    "tap GameManager.OpenRandomChest chapterChest", "wait 4", "show", "tap GameManager.NextMainLevels", "wait 3", "show");
                Assert.Contains("GameManager/chapterCompletedPanel (open)", screen);
                // The reward is the text after the "+" up to the end of that line.
                var reward = int.Parse(screen.Split("GameManager/chapterCompletedReward: +")[1].Split('\n')[0]);
                // The chest pay is random, so only its bounds are checked; the coin total must
                // still equal 200 plus whatever was drawn.
                Assert.InRange(reward, 10, 104);
                Assert.Equal((200 + reward).ToString(), game.Saved("coins"));
                Assert.Contains("GameManager/levelNumberText: 13", screen);
                // Progress has moved on to chapter 2, level 1.
                Assert.Contains("\"lastCh\":2,\"lastLv\":1", game.Saved("gjs"));
            }
        }

        [Fact]
        public void AfterTheLastShippedChapterTheMenuSaysNewLevelsAreComing()
        {
            using (var game = new GameRun())
            {
                // Chapter 4, level 12, absolute level 48.
                game.SeedProgress(4, 12, 48);
                game.Seed("tut", 41);
                game.Seed("rateOk", 1);
                Found(game, 48, "0,1,2,3,4");
                var screen = game.Play("wait 2", "tap GameManager.StartGame", "wait 3", "back", "swipe بیمار", "wait 3",
                    "tap GameManager.NextMainLevels", "wait 4", "show");
                Assert.Contains("MessageScript/messagePanel/mainTextUI: مراحل جدید بزودی به بازی اضافه خواهند شد.", screen);
                // No letter tiles appear, so no new level was built.
                Assert.DoesNotContain("circleWordScript_", screen);
            }
        }

        [Fact]
        public void ChapterListShowsProgressAndAReplayedLevelLeavesProgressAlone()
        {
            using (var game = new GameRun())
            {
                // Absolute level 15 is chapter 2, level 3; level 14 is the one replayed.
                game.SeedProgress(2, 3, 15);
                Found(game, 14, "0,1,2");
                // The chapter list is shown first, then level 14 is opened from chapter 2 and
                // finished with its last word.
                var screen = game.Play("wait 2", "back", "tap GameManager.ChapterManager", "wait 2", "show",
                    "tap GameManager.OpenChapter Chapter_2", "tap GameManager.StartNewLevel Level_14", "wait 3", "back",
                    "show", "swipe دریا", "wait 3", "tap GameManager.NextMainLevels", "wait 3", "show");
                // Chapter 2 reports 3 of 12 levels; chapter 3, not yet reached, shows dashes.
                Assert.Contains("GameManager/chapterRoot/content/Chapter_2/mainTextUI: 3/12", screen);
                Assert.Contains("GameManager/chapterRoot/content/Chapter_3/mainTextUI: -/-", screen);
                Assert.Contains("GameManager/levelNumberText: 14", screen);
                Assert.Contains("GameManager/levelNumberText: 15", screen);
                // gjs still equals what SeedProgress wrote, so replaying level 14 changed nothing.
                Assert.Equal("{\"lastCh\":2,\"lastLv\":3,\"curCh\":2,\"curLv\":3,\"allLv\":15,\"lalv\":15}", game.Saved("gjs"));
            }
        }

        [Fact]
        public void LockedChaptersAndLevelsDoNotOpen()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(2, 3, 15);
                var screen = game.Play("wait 2", "back", "tap GameManager.ChapterManager", "wait 2",
                    "tap GameManager.OpenChapter Chapter_3", "show", "tap GameManager.OpenChapter Chapter_2",
                    "tap GameManager.StartNewLevel Level_16", "wait 2", "show");
                // Chapter 3 did not open, so its first level, 25, is never listed.
                Assert.DoesNotContain("Level_25", screen);
                // Chapter 2 lists level 16, one past the reached level 15, but tapping it starts
                // nothing.
                Assert.Contains("Level_16/textUI: مرحله 16", screen);
                Assert.DoesNotContain("levelNumberText", screen);
                Assert.Contains("\"curLv\":3", game.Saved("gjs"));
            }
        }

        [Fact]
        public void AHiddenWordFillsTheTierAndCollectingWithShareAddsTheBonus()
        {
            using (var game = new GameRun())
            {
                // Absolute level 19 is chapter 2, level 7.
                game.SeedProgress(2, 7, 19);
                game.Seed("hwc", "{\"a\":4,\"b\":1,\"c\":4}", true);
                var screen = game.Play("wait 2", "tap GameManager.StartGame", "wait 3", "back", "swipe ناشی", "wait 2", "show",
                    "tap GameManager.CollectReward true", "wait 5", "show");
                // The tier counter reads 5/5 after the word, then 0/10 for the next tier once the
                // reward is collected.
                Assert.Contains("GameManager/hiddenWordsUI/textUI: 5/5", screen);
                Assert.Contains("GameManager/hiddenWordsUI/mainTextUI: ناشی", screen);
                Assert.Contains("GameManager/hiddenWordsUI/textUI: 0/10", screen);
                // 217 is the seeded 200 plus 17 from collecting with share.
                Assert.Equal("217", game.Saved("coins"));
                Assert.Equal("{\"hw\":[0]}", game.Saved("fhw27"));
            }
        }

        [Fact]
        public void EarlierAndRepeatedHiddenWordsDoNotCountAndExtraWordsCarryOver()
        {
            using (var game = new GameRun())
            {
                // Chapter 3, level 1, absolute level 25.
                game.SeedProgress(3, 1, 25);
                game.Seed("hwc", "{\"a\":6,\"b\":1,\"c\":6}", true);
                // هار is refused as found before; تره counts once and its repeat does not.
                var screen = game.Play("wait 2", "tap GameManager.StartGame", "wait 3", "back", "swipe هار", "show",
                    "swipe تره", "wait 2", "swipe تره", "tap GameManager.CollectReward false", "wait 4");
                Assert.Contains("GameManager/alreadyWordAlarm/textUI: این کلمه قبلا پیدا شده!", screen);
                // Only one word counted: c rises by one, from 6 to 7.
                Assert.Equal("{\"a\":2,\"b\":2,\"c\":7}", game.Saved("hwc"));
                // Collected without share this gives 10 over the seeded 200, against 17 with share
                // in the test above.
                Assert.Equal("210", game.Saved("coins"));
            }
        }

        // The words of that level, by index, as found before the run.
        private static void Found(GameRun game, int level, string words)
        {
            // fnwp names the level whose found-word list is kept under "fnw" plus that level
            // number.
            game.Seed("fnwp", level);
            game.Seed("fnw" + level, "{\"hw\":[" + words + "]}", true);
        }
    }
}

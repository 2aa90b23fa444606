/*
 * Drives the daily challenge through the game's text commands and checks what it prints and what
 * it saves under cht_name and coins. The first test plays today's level from challenge1.json: it
 * swipes every word in the first half, then only the scoring words in the second half. It then
 * runs a timed-out replay that must cost coins yet keep the day's best score. The second test
 * seeds yesterday's result to check the daily reset and the shop opening for short coins, then
 * starts the challenge free through a server reply.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ChallengeTests
    {
        private const string Open = "tap GameManager.Menu_OpenDailyChallenge";
        private const string Start = "tap GameManager.Menu_StartDailyChallenge";

        [Fact]
        public void ChallengeScoresBothHalvesPaysTheTiersOnceAndKeepsTheDaysBest()
        {
            // Level gives a number from 1 to 10, so subtracting one indexes the zero-based levels
            // array.
            var level = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "challenge1.json")))
                ["levels"][Level(DateTime.Now) - 1];
            var swipes = level["words"].Select(w => "swipe " + ((string)w).Replace("آ", "ا")).ToArray();
            // Second half: the words long enough to score, each left time to fill the score bar.
            var second = swipes.Where(w => w.Length > 5 + (int)level["endChallenge"]).SelectMany(w => new[] { w, "wait 2" });
            using (var game = ServerTests.Player(34, 200))
            {
                // The run holds three shows: one after each half and one on the challenge menu.
                // Once split at lastVersionText, they become won[0], won[1] and won[2].
                var won = game.Play(new[] { "wait 3", Open, Start, "wait 4" }.Concat(swipes)
                    .Concat(new[] { "wait 3", "show", "tap GameManager.StartLastStepChallenge", "wait 4" }).Concat(second)
                    .Concat(new[] { "wait 15", "show", "tap GameManager.GoToChallengeMenu", "wait 4", "show" }).ToArray())
                    .Split("lastVersionText");
                Assert.Contains("GameManager/startStepAlarm/textUI: پایان نیمه اول", won[0]);
                Assert.Contains("GameManager/lastChallengePanelUI (open)", won[0]);
                Assert.Contains("GameManager/mainAnswerChallengePanel/RowLine_0", won[0]);
                Assert.Contains("GameManager/challengeCompletedPanel/mainTextUI: +150", won[1]);
                var best = JObject.Parse(game.Saved("cht_name"));
                Assert.True((int)best["points"] > 0);
                // A first full run makes the saved score its own maximum, which the menu prints as
                // points/points.
                Assert.Equal((int)best["max_points"], (int)best["points"]);
                Assert.Contains("GameManager/dailyChallenge_menu/textUI: " + best["points"] + "/" + best["points"], won[2]);

                // A replay costs 30 coins; running out of time pays no tier again and keeps the day's best.
                var coins = int.Parse(game.Saved("coins"));
                // Waiting 100 seconds without any swipes lets the challenge clock run out.
                var replay = game.Play("wait 3", Open, Start, "wait 100", "show");
                Assert.Contains("GameManager/startStepAlarm/textUI: زمان تمام شد!", replay);
                Assert.Contains("GameManager/challengeCompletedPanel (open)", replay);
                Assert.DoesNotContain("challengeCompletedPanel/mainTextUI", replay);
                Assert.Equal(coins - 30, int.Parse(game.Saved("coins")));
                Assert.Equal(best["points"], JObject.Parse(game.Saved("cht_name"))["points"]);
            }
        }

        [Fact]
        public void NewDayResetsTheChallengeAndShortCoinsOpenTheShopUnlessTheServerMakesItFree()
        {
            using (var game = ServerTests.Player(34, 20))
            {
                var yesterday = DateTime.Now.AddDays(-1);
                // The record carries yesterday's level as id.y and yesterday as its date, so
                // opening the challenge today must reset it.
                game.Seed("cht_name", "{\"id\":{\"x\":1,\"y\":" + Level(yesterday) + "},\"points\":50,\"max_points\":100,\"date\":\""
                    + yesterday + "\"}", true);
                var shown = game.Play("wait 3", Open, "show", Start, "show");
                Assert.Contains("GameManager/dailyChallenge_menu/textUI: 0/0", shown);
                // With only twenty coins, Start opens the shop and charges nothing.
                Assert.Contains("GameManager/gameShopPanel (open)", shown);
                Assert.Equal("20", game.Saved("coins"));
                Assert.Equal(DateTime.Now.Date, DateTime.Parse((string)JObject.Parse(game.Saved("cht_name"))["date"]).Date);

                // The saves are unchanged, but the server reply now sets free_challenge, so Start
                // opens the words and the coins stay at 20.
                var free = ServerTests.Play(game, ServerTests.Server(game, "free_challenge", true),
                    "wait 3", Open, Start, "wait 5", "show");
                Assert.Contains("GameManager/challengeWordsUI (open)", free);
                Assert.Equal("20", game.Saved("coins"));
            }
        }

        // The day's level: the game counts days from 2018-12-13 over the ten challenge levels.
        private static int Level(DateTime day)
        {
            // A day nine days after the first day gives 9 % 10 + 1 = 10. A day ten days after it
            // wraps back to level 1.
            return (day - new DateTime(2018, 12, 13)).Days % 10 + 1;
        }
    }
}

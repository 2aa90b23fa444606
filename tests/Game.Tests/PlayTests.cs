using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("In-process engine")]
    public class PlayTests
    {
        private const string Start = "tap GameManager.StartGame";
        private const string Row = "GameManager/mainAnswerPanel/RowLine_0";

        [Fact]
        public void SwipedWordsFillTheirRowsTheStarRowPaysAndBothSurviveARestart()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 4, 4);
                var first = game.Play("wait 2", Start, "wait 3", "swipe رگ", "swipe مرگ", "wait 2", "show");
                Assert.Equal("ر گ | _ _ _ | م ر گ", Rows(first));
                Assert.Contains("GameManager/coinsNumberText: 205", first);
                var again = game.Play("wait 2", Start, "wait 3", "show");
                Assert.Equal("ر گ | _ _ _ | م ر گ", Rows(again));
                Assert.Equal(Circles(first)[0], Circles(again)[0]);
                Assert.Equal("205", game.Saved("coins"));
            }
        }

        [Fact]
        public void WordsThatDoNotCountFillNothingAndSayWhy()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 7, 7);
                var screen = game.Play("wait 2", Start, "wait 3", "swipe به", "show", "swipe رها", "swipe بار", "swipe بار", "show");
                var shows = screen.Split("GameManager/levelNumberText:");
                Assert.Contains("alreadyWordAlarm/textUI: باید بین 3 تا 4 حرف وارد کنید!", shows[1]);
                Assert.Contains("alreadyWordAlarm/textUI: این کلمه یکبار وارد شده!", shows[2]);
                Assert.Equal("ب ا ر | _ _ _ | _ _ _ | _ _ _ _", Rows(shows[2]));
                Assert.Equal("{\"hw\":[0]}", game.Saved("fnw7"));
            }
        }

        [Fact]
        public void ShuffleReordersTheLettersAndKeepsTheNewOrder()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 4, 4);
                var circles = Circles(game.Play("wait 2", Start, "wait 3", "show", "tap GameManager.RefreshCircleWords", "wait 1", "show"));
                Assert.NotEqual(circles[0], circles[1]);
                Assert.Equal(circles[0].OrderBy(c => c), circles[1].OrderBy(c => c));
                Assert.Equal(circles[1], Circles(game.Play("wait 2", Start, "wait 3", "show"))[0]);
            }
        }

        [Fact]
        public void HintRevealsALetterForItsPriceAndTheLetterStays()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 7, 7);
                var screen = game.Play("wait 2", Start, "wait 3", "tap GameManager.DisplayAWord", "wait 1", "show");
                var offer = Regex.Match(screen, "hintOffer/mainTextUI: (\\d+)");
                var price = offer.Success ? int.Parse(offer.Groups[1].Value) : 120;
                Assert.Contains("GameManager/coinsNumberText: " + (200 - price), screen);
                Assert.Equal("ب _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(screen));
                var again = game.Play("wait 2", Start, "wait 3", "show");
                Assert.Equal("ب _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(again));
                Assert.Equal((200 - price).ToString(), game.Saved("coins"));
            }
        }

        [Fact]
        public void TooFewCoinsForAHintOpenTheShopAndChargeNothingAndHintsReachTheLongestRowsLastLetter()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 7, 7, 50);
                var screen = game.Play("wait 2", Start, "wait 3", "tap GameManager.DisplayAWord", "wait 1", "show");
                Assert.Contains("GameManager/gameShopPanel (open)", screen);
                Assert.Equal("_ _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(screen));
                Assert.Equal("50", game.Saved("coins"));

                // Rows of 3, 3, 3 and 4 letters: with the short rows found, four hints spell out the long one.
                game.Seed("coins", 1000, true);
                var hint = "tap GameManager.DisplayAWord";
                screen = game.Play("wait 2", Start, "wait 3", "swipe بار", "swipe ابر", "swipe راه", hint, hint, hint, hint, "show");
                Assert.Equal("ب ا ر | ا ب ر | ر ا ه | ب ه ا ر", Rows(screen));
            }
        }

        [Fact]
        public void TutorialsAppearOnceEachAndInOrder()
        {
            using (var game = new GameRun())
            {
                var third = game.Play("wait 2", "back", "swipe سر", "swipe در", "swipe سرد", "wait 3", "tap GameManager.NextMainLevels",
                    "wait 3", "swipe در", "swipe مد", "swipe مرد", "wait 3", "tap GameManager.NextMainLevels", "wait 3", "show");
                Assert.Contains("GameManager/levelNumberText: 3", third);
                Assert.Contains("GameManager/tutorialsPanel_1 (open)", third);
                Assert.DoesNotContain("tutorialsPanel", game.Play("wait 2", Start, "wait 3", "show"));

                // A player who reached level 19 with the level 5 tutorial unseen gets that one first.
                game.Seed("gjs", "{\"lastCh\":2,\"lastLv\":7,\"curCh\":2,\"curLv\":7,\"allLv\":19,\"lalv\":19}", true);
                var late = game.Play("wait 2", Start, "wait 3", "show");
                Assert.Contains("GameManager/tutorialsPanel_2 (open)", late);
                Assert.DoesNotContain("tutorialsPanel_3", late);
                Assert.Contains("GameManager/tutorialsPanel_3 (open)", game.Play("wait 2", Start, "wait 3", "show"));
                Assert.Equal(19, (int)game.Pref("tut"));
            }
        }

        [Fact]
        public void SwipeLineRunsSmoothlyThroughTheActivePointsInOrder()
        {
            var line = new GameObject("curvedLine").AddComponent<CurvedLineRenderer>();
            var at = new[] { new Vector3(0, 0, -5), new Vector3(1, 1, -5), new Vector3(2, 0, -5), new Vector3(9, 9, -5) };
            for (var i = 0; i < at.Length; i++)
            {
                var point = new GameObject("wordrender_" + (i + 1)).AddComponent<CurvedLinePoint>();
                point.transform.SetParent(line.transform);
                point.transform.position = at[i];
                point.gameObject.SetActive(i < 3);
            }

            line.Update();
            var renderer = line.GetComponent<LineRenderer>();
            var drawn = new Vector3[renderer.positionCount];
            renderer.GetPositions(drawn);
            Assert.True(drawn.Length > 12);
            Assert.Equal(at[0], drawn[0]);
            Assert.Equal(at[2], drawn[drawn.Length - 1]);
            Assert.Contains(at[1], drawn);
            // Between the points the line bends: x keeps rising, y stays between the ends and the middle.
            for (var i = 1; i < drawn.Length; i++)
            {
                Assert.True(drawn[i].x > drawn[i - 1].x);
                Assert.InRange(drawn[i].y, -0.01f, 1.2f);
            }

            Assert.Contains(drawn, p => p.y > 0.1f && p.y < 0.99f && p.x > 0.1f && p.x < 0.9f);
        }

        // The letters on the circle, in tile order, for each show.
        private static List<string> Circles(string screen)
        {
            return Regex.Split(screen, "(?=GameManager/levelNumberText:)").Skip(1)
                .Select(s => string.Concat(Regex.Matches(s, "circleWordScript_\\d+/mainText: (\\S+)").Select(m => m.Groups[1].Value)))
                .ToList();
        }

        // The letters of each answer row (_ for a cell not yet found), rows joined by " | ".
        private static string Rows(string screen)
        {
            return string.Join(" | ", Regex.Matches(screen, Regex.Escape(Row) + "(\\d+)/mainWordRows_\\d+/mainText: (\\S+)")
                .GroupBy(m => m.Groups[1].Value).Select(g => string.Join(" ", g.Select(m => m.Groups[2].Value))));
        }
    }
}

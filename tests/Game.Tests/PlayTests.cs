/*
 * Drives whole play sessions through GameRun and checks the screen text and saved values that come
 * back. Most tests seed progress, pass a script of commands to Play, and read the returned text
 * with the Rows and Circles helpers. A second Play on the same GameRun starts the game again from
 * what the first one saved, which is how persistence is checked. Two tests instead start
 * Host.Shell in this process and drive Input and Player frames by hand. The collection attribute
 * groups this class with others of that name, so xUnit runs their tests one at a time rather than
 * in parallel.
 */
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
        /// <summary>
        /// Tapped after the opening wait in most scripts to go from the menu into the current
        /// level.
        /// </summary>
        private const string Start = "tap GameManager.StartGame";
        /// <summary>
        /// Prefix of the answer-row paths; Rows captures the digits that follow it to tell the rows
        /// apart.
        /// </summary>
        private const string Row = "GameManager/mainAnswerPanel/RowLine_0";

        [Fact]
        public void SwipedWordsFillTheirRowsTheStarRowPaysAndBothSurviveARestart()
        {
            using (var game = new GameRun())
            {
                // Chapter 1, level 4 of it, absolute level 4: the same three numbers Player in
                // ServerTests derives from an absolute level.
                game.SeedProgress(1, 4, 4);
                // Two of the level's words are swiped, so the first and third rows fill and the
                // middle row stays blank.
                var first = game.Play("wait 2", Start, "wait 3", "swipe رگ", "swipe مرگ", "wait 2", "show");
                Assert.Equal("ر گ | _ _ _ | م ر گ", Rows(first));
                // 205 is the 200 a run starts with plus the pay for the star row.
                Assert.Contains("GameManager/coinsNumberText: 205", first);
                // A fresh Play restarts the game from its saved data, so the found rows and the
                // letter order must come back unchanged.
                var again = game.Play("wait 2", Start, "wait 3", "show");
                Assert.Equal("ر گ | _ _ _ | م ر گ", Rows(again));
                Assert.Equal(Circles(first)[0], Circles(again)[0]);
                // Saved gives the stored value back in readable form, unlike the raw Pref value.
                Assert.Equal("205", game.Saved("coins"));
            }
        }

        [Fact]
        public void WordsThatDoNotCountFillNothingAndSayWhy()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 7, 7);
                // The two-letter word is refused for its length, رها fills nothing, and the second
                // بار is a repeat; one show follows the first swipe and one the last.
                var screen = game.Play("wait 2", Start, "wait 3", "swipe به", "show", "swipe رها", "swipe بار", "swipe بار", "show");
                // Text before the first show lands at index 0, so index 1 is the first show and
                // index 2 the second.
                var shows = screen.Split("GameManager/levelNumberText:");
                Assert.Contains("alreadyWordAlarm/textUI: باید بین 3 تا 4 حرف وارد کنید!", shows[1]);
                Assert.Contains("alreadyWordAlarm/textUI: این کلمه یکبار وارد شده!", shows[2]);
                Assert.Equal("ب ا ر | _ _ _ | _ _ _ | _ _ _ _", Rows(shows[2]));
                // The level's found-word record lists index 0 once: neither the repeat nor the
                // refused words were added.
                Assert.Equal("{\"hw\":[0]}", game.Saved("fnw7"));
            }
        }

        [Fact]
        public void ShuffleReordersTheLettersAndKeepsTheNewOrder()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 4, 4);
                // Index 0 holds the letters before the shuffle tap, index 1 those after it.
                var circles = Circles(game.Play("wait 2", Start, "wait 3", "show", "tap GameManager.RefreshCircleWords", "wait 1", "show"));
                Assert.NotEqual(circles[0], circles[1]);
                // Sorting each string's characters shows that both orders hold the same letters.
                Assert.Equal(circles[0].OrderBy(c => c), circles[1].OrderBy(c => c));
                // After a restart the shuffled order is what shows.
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
                // The server's hint offer takes a quarter off the 120 coins.
                Assert.Contains("GameManager/hintOffer/mainTextUI: 90", screen);
                // A hint price of 90 against the 200 a run starts with leaves 110.
                Assert.Contains("GameManager/coinsNumberText: 110", screen);
                // The hint opens the first letter of the first row.
                Assert.Equal("ب _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(screen));
                var again = game.Play("wait 2", Start, "wait 3", "show");
                Assert.Equal("ب _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(again));
                Assert.Equal("110", game.Saved("coins"));
            }
        }

        [Fact]
        public void TooFewCoinsForAHintOpenTheShopAndChargeNothingAndHintsReachTheLongestRowsLastLetter()
        {
            using (var game = new GameRun())
            {
                // The fourth argument sets the coins; 50 is below the 90 a hint costs.
                game.SeedProgress(1, 7, 7, 50);
                var screen = game.Play("wait 2", Start, "wait 3", "tap GameManager.DisplayAWord", "wait 1", "show");
                Assert.Contains("GameManager/gameShopPanel (open)", screen);
                // No cell opened and no coins were taken.
                Assert.Equal("_ _ _ | _ _ _ | _ _ _ | _ _ _ _", Rows(screen));
                Assert.Equal("50", game.Saved("coins"));

                // Rows of 3, 3, 3 and 4 letters: with the short rows found, four hints spell out the long one.
                game.Seed("coins", 1000, true);
                var hint = "tap GameManager.DisplayAWord";
                // The three swipes fill the three-letter rows, so every hint lands on the
                // four-letter row, one letter each.
                screen = game.Play("wait 2", Start, "wait 3", "swipe بار", "swipe ابر", "swipe راه", hint, hint, hint, hint, "show");
                Assert.Equal("ب ا ر | ا ب ر | ر ا ه | ب ه ا ر", Rows(screen));
            }
        }

        [Fact]
        public void TutorialsAppearOnceEachAndInOrder()
        {
            using (var game = new GameRun())
            {
                // The first run opens straight on level 1, so no Start tap is needed; levels 1 and
                // 2 are solved by swiping and left by the next-level button.
                var third = game.Play("wait 2", "back", "swipe سر", "swipe در", "swipe سرد", "wait 3", "tap GameManager.NextMainLevels",
                    "wait 3", "swipe در", "swipe مد", "swipe مرد", "wait 3", "tap GameManager.NextMainLevels", "wait 3", "show");
                Assert.Contains("GameManager/levelNumberText: 3", third);
                Assert.Contains("GameManager/tutorialsPanel_1 (open)", third);
                // Once the level 3 tutorial has been seen, the next start does not show it again.
                Assert.DoesNotContain("tutorialsPanel", game.Play("wait 2", Start, "wait 3", "show"));

                // A player who reached level 19 with the level 5 tutorial unseen gets that one first.
                game.Seed("gjs", "{\"lastCh\":2,\"lastLv\":7,\"curCh\":2,\"curLv\":7,\"allLv\":19,\"lalv\":19}", true);
                var late = game.Play("wait 2", Start, "wait 3", "show");
                // Only one tutorial per start: panel 2 now, with panel 3 held back.
                Assert.Contains("GameManager/tutorialsPanel_2 (open)", late);
                Assert.DoesNotContain("tutorialsPanel_3", late);
                // The next start shows the tutorial that was held back.
                Assert.Contains("GameManager/tutorialsPanel_3 (open)", game.Play("wait 2", Start, "wait 3", "show"));
                // Pref reads the raw stored int; after both tutorials it is 19, the absolute level
                // reached.
                Assert.Equal(19, (int)game.Pref("tut"));
            }
        }

        [Fact]
        public void SwipeLineRunsSmoothlyThroughTheTouchedLettersAndGoesWithTheFinger()
        {
            using (var game = new GameRun())
            {
                // The host's start and scenes, in this process, so the line can be read while the finger is down.
                System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", game.DataDir);
                // The host runs in this process; TextWriter.Null throws away each command's
                // output, since only engine state is read.
                Host.Shell.Start();
                Host.Shell.Execute("wait 2", System.IO.TextWriter.Null);
                // Same opening as the first-run tutorial test, which leaves level 1's letter tiles
                // on screen.
                Host.Shell.Execute("back", System.IO.TextWriter.Null);
                var tiles = GameManager._interface.circleWordParent.GetComponentsInChildren<CircleWordScript>();
                // Expected line points are each tile's letter position moved 5 units toward
                // negative z, which is the offset the drawn line is checked against.
                var touched = tiles.Select(t => t.mainWord.transform.position + new Vector3(0, 0, -5)).ToArray();
                Input.fingerDown = true;
                // For each tile there is one frame with nothing under the finger, then one frame
                // on the tile's first collider, so every letter is entered as a fresh touch while
                // the finger stays down.
                foreach (var tile in tiles)
                {
                    Input.touched = null;
                    Player.Frame();
                    Input.touched = tile.GetComponentsInChildren<Collider>()[0];
                    Player.Frame();
                }

                var line = GameManager._interface.lineRender;
                var drawn = new Vector3[line.positionCount];
                line.GetPositions(drawn);
                // Level 1 has three letters, so there are three distinct points.
                Assert.Equal(3, touched.Distinct().Count());
                Assert.True(Vector3.Distance(touched[0], drawn[0]) < 0.01f);
                Assert.True(Vector3.Distance(touched[2], drawn[drawn.Length - 1]) < 0.01f);
                // Index of the drawn point at the second letter; it must come after the starting
                // point.
                var second = System.Array.FindIndex(drawn, p => Vector3.Distance(p, touched[1]) < 0.01f);
                Assert.True(second > 0);
                // Smoothed: more points than letters, and they bend off the straight line between the first two.
                Assert.True(drawn.Length > 6);
                // These are the points strictly between the first letter and the second.
                var middle = drawn.Take(second).Skip(1).ToArray();
                var a = touched[0];
                var b = touched[1];
                // Distance of p from the line through a and b in the x-y plane: the 2D cross
                // product of (b - a) and (p - a), divided by the length from a to b. At least one
                // middle point must lie more than 1 unit off that line.
                Assert.Contains(middle, p => System.Math.Abs((b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x)) / Vector3.Distance(a, b) > 1f);

                // Lifting the finger clears the line on the next frame.
                Input.touched = null;
                Input.fingerDown = false;
                Player.Frame();
                Assert.Equal(0, line.positionCount);
            }
        }

        [Fact]
        public void WordsReleasedWhileEveryPooledSoundStillPlaysFillTheirRows()
        {
            using (var game = new GameRun())
            {
                game.SeedProgress(1, 7, 7);
                // The host finds the seeded data folder through this variable, so it opens on
                // level 7.
                System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", game.DataDir);
                Host.Shell.Start();
                Host.Shell.Execute("wait 2", System.IO.TextWriter.Null);
                Host.Shell.Execute(Start, System.IO.TextWriter.Null);
                Host.Shell.Execute("wait 3", System.IO.TextWriter.Null);
                // Every pooled source is made to loop a clip, so none is free when the swipes ask
                // for a sound.
                foreach (var source in GameManager._interface.autoSelectSource)
                {
                    source.clip = GameManager._interface.guessSelectAudio;
                    source.loop = true;
                    source.Play();
                }

                // From here on, commands write into this buffer so the show can be parsed.
                var screen = new System.IO.StringWriter();
                foreach (var command in new[] { "swipe بار", "swipe ابر", "show" })
                    Host.Shell.Execute(command, screen);
                Assert.Equal("ب ا ر | ا ب ر | _ _ _ | _ _ _ _", Rows(screen.ToString()));
            }
        }

        // The letters on the circle, in tile order, for each show.
        private static List<string> Circles(string screen)
        {
            // Split with a lookahead keeps each level line at the head of its chunk, and Skip(1)
            // drops the text before the first show. In each chunk the tile letters are joined in
            // match order, e.g. tiles showing a, b, c give "abc".
            return Regex.Split(screen, "(?=GameManager/levelNumberText:)").Skip(1)
                .Select(s => string.Concat(Regex.Matches(s, "circleWordScript_\\d+/mainText: (\\S+)").Select(m => m.Groups[1].Value)))
                .ToList();
        }

        // The letters of each answer row (_ for a cell not yet found), rows joined by " | ".
        private static string Rows(string screen)
        {
            // This matches across the whole text rather than one show, so callers pass text
            // holding a single show. GroupBy keeps rows and cells in first-seen order, e.g. row
            // digits 1,1,1,2,2 with cells a,_,_,b,_ give "a _ _ | b _".
            return string.Join(" | ", Regex.Matches(screen, Regex.Escape(Row) + "(\\d+)/mainWordRows_\\d+/mainText: (\\S+)")
                .GroupBy(m => m.Groups[1].Value).Select(g => string.Join(" ", g.Select(m => m.Groups[2].Value))));
        }
    }
}

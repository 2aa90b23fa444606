/*
 * Checks what a start opens: with no saved data, level 1 and its first tutorial; once the tutorial
 * flag is seeded, the menu with coins and the version line but no letter tiles.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunOpensLevelOneWithTheTutorialAndLaterRunsTheMenu()
        {
            using (var game = new GameRun())
            {
                var first = game.Play("wait 2", "show");
                Assert.Contains("GameManager/tutorialsPanel_0 (open)", first);
                Assert.Contains("GameManager/levelNumberText: 1", first);
                // Level 1 shows three letter tiles.
                Assert.Equal(3, Count(first, "circleWordScript_"));

                game.Seed("tut", 1);
                var later = game.Play("wait 2", "show");
                Assert.Contains("GameManager/coinsNumberText: 200", later);
                Assert.Contains("GameManager/lastVersionText: Version 1.0 | آذر ۱۴۰۵", later);
                Assert.DoesNotContain("circleWordScript_", later);
            }
        }

        private static int Count(string text, string part)
        {
            // Occurrences are the pieces from Split minus one; overlapping matches are not
            // counted.
            return text.Split(part).Length - 1;
        }
    }
}

/*
 * Checks the shop and the purchase path when no market app is installed. Buying ends in the
 * message that the market is needed. A typed transaction code is kept only when it passes the
 * format check, and the server's failed answer then leaves coins at 200.
 */
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        [Fact]
        public void ShopOpensAndBuyingEndsInTheMarketsAnswer()
        {
            using (var game = new GameRun())
            {
                game.Seed("tut", 1);
                var screen = game.Play("wait 2", "tap GameManager.OpenShop", "show", "tap GameManager.OpenPackage 3", "show");
                Assert.Contains("GameManager/gameShopPanel (open)", screen);
                Assert.Contains("GameManager/gameShopPanel/textUI: 200", screen);
                Assert.Contains("MessageScript/messagePanel/mainTextUI: برای خرید سکه از فروشگاه، بازار را نصب کنید.", screen);
                Assert.Contains("GameManager/coinsNumberText: 200", screen);
            }
        }

        [Fact]
        public void TypedTransactionCodeIsCheckedAndTheRefusedPaymentPaysNothing()
        {
            using (var game = new GameRun())
            {
                game.Seed("tut", 1);
                // Both codes are refused, so nothing is stored.
                game.Play("wait 2", "tap GameManager.SetupPurchaseTransaction a.b", "tap GameManager.SetupPurchaseTransaction ab");
                Assert.Null(game.Pref("tranid"));

                var screen = game.Play("wait 2", "tap GameManager.SetupPurchaseTransaction 700123", "wait 1", "show");
                Assert.Equal("700123", game.Saved("tranid"));
                // The payment check gets a 404, which is logged as an error.
                Assert.Contains("[ERROR]: 404 Not Found", game.Log);
                Assert.DoesNotContain("loadingDisplayPanelB (open)", screen);
                Assert.Contains("GameManager/coinsNumberText: 200", screen);
            }
        }
    }
}

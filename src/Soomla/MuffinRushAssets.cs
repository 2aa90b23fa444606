namespace Soomla.Store.Example
{
    /// <summary>
    /// The coin packages sold in the store. Each ItemId is "coins_0" and the package number, which
    /// InAppScript reads back into GameManager.GetCoinsPackage. The special package has number 9,
    /// which GetCoinsPackage pays as package 1.
    /// </summary>
    public class MuffinRushAssets : IStoreAssets
    {
        public static VirtualCurrencyPack coins01 = new VirtualCurrencyPack("۳۶۰ سکه", "بسته ۳۶۰ سکه", "coins_01", 360);
        public static VirtualCurrencyPack coins02 = new VirtualCurrencyPack("۱۰۸۰ سکه", "بسته ۱۰۸۰ سکه", "coins_02", 1080);
        public static VirtualCurrencyPack coins03 = new VirtualCurrencyPack("۱۹۲۰ سکه", "بسته ۱۹۲۰ سکه", "coins_03", 1920);
        public static VirtualCurrencyPack coins04 = new VirtualCurrencyPack("۴۳۲۰ سکه", "بسته ۴۳۲۰ سکه", "coins_04", 4320);
        public static VirtualCurrencyPack coins05 = new VirtualCurrencyPack("۹۳۶۰ سکه", "بسته ۹۳۶۰ سکه", "coins_05", 9360);
        public static VirtualCurrencyPack coins06 = new VirtualCurrencyPack("۲۱۶۰۰ سکه", "بسته ۲۱۶۰۰ سکه", "coins_06", 21600);
        public static VirtualCurrencyPack coins07 = new VirtualCurrencyPack("۲۶۴۰۰ سکه", "بسته ۲۶۴۰۰ سکه", "coins_07", 26400);
        public static VirtualCurrencyPack coins08 = new VirtualCurrencyPack("۶۴۸۰۰ سکه", "بسته ۶۴۸۰۰ سکه", "coins_08", 64800);
        public static VirtualCurrencyPack specialcoins = new VirtualCurrencyPack("بسته ویژه", "بسته ویژه ۳۶۰ سکه", "coins_09", 360);

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { coins01, coins02, coins03, coins04, coins05, coins06, coins07, coins08, specialcoins };
        }
    }
}

// Stand-in for the RateGame plug-in (opens the market app): opens the app's Bazaar market page
// and its rating/comment form through Application.OpenURL.
using UnityEngine;

namespace RateGame
{
    public static class AndroidClass
    {
        public static string appPackageName;
        public static string gameDeveloperName;

        public static void LaunchApp()
        {
            Application.OpenURL("bazaar://details?id=" + appPackageName);
        }

        public static void LaunchComments()
        {
            Application.OpenURL("bazaar://details?id=" + appPackageName + "&action=rate");
        }
    }
}

using UnityEngine;

/// <summary>
/// Lives for the whole run from the start-up scene: the fade panel between scenes and the check of
/// the package named by the server settings.
/// </summary>
public class StartupGame : MonoBehaviour
{
    public static StartupGame _startupGame;
    public GameObject fadePanel;

    void Awake()
    {
        _startupGame = this;
        DontDestroyOnLoad(gameObject);
    }

    public void FadePage(bool fadeIn)
    {
        fadePanel.SetActive(fadeIn);
    }

    /// <summary>
    /// Reports whether the package in GameCenter.package_installed is on the phone. An empty
    /// setting names no package, so nothing is checked.
    /// </summary>
    public void PackageInstalled()
    {
        var package_name = GameCenter.package_installed;
        if (string.IsNullOrEmpty(package_name))
        {
            return;
        }

        var inSupport = InAppScript._inapp.CustomInAppInstalled(package_name);
        GameCenter.OnSendAnalyticsEvent(
            ("Markets_" + GameCenter.market_name),
            (package_name + ": " + inSupport.ToString()),
            null, -1);
    }
}

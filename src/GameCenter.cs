using System;
using UnityEngine;

/// <summary>
/// Shared state of the whole run: saved values (encrypted in PlayerPrefs under passLock), data
/// assets, server settings, audio switches and analytics. Analytics and tags have no service here
/// and are written to the log.
/// </summary>
public static class GameCenter
{
    /// <summary>
    /// Set from MyPassLock in GameManager.Awake before any saved value is read or written.
    /// </summary>
    public static string passLock;
    public static bool challengeTimer;
    public static bool tryDecrypt;

    //#### Build and server settings
    public static bool googleplay_support;
    public static string market_name = "Bazaar";
    public static int max_video_ads;
    public static string package_installed = string.Empty;
    public static bool extra_shop_package;
    public static bool push_new_update;
    public static bool locked_shop;
    public static bool force_direct_purchase;
    public static bool bazaarBillingSupport = true;

    //#### Push notification (no service here, so they stay empty)
    public static string onesignal_userid = string.Empty;
    public static string groupKey = string.Empty;
    public static string groupKeyStore = string.Empty;
    public static string groupMessage = string.Empty;

    public static chtag new_chtag = new chtag();
    public static hiddenWordsM hiddenWordsArray;

    private static readonly IEncryption encryption = new DESEncryption();

    public static class Audio
    {
        public static bool gameAudio = true;
        public static bool musicAudio = true;
    }

    /// <summary>
    /// A new player starts with 200 coins: enough for one hint (120) when the hint tutorial opens.
    /// </summary>
    public static int w_coins
    {
        get => LoadGame("coins", 200);
        set => SaveGame("coins", value);
    }

    /// <summary>
    /// Start-up: reads the hidden words of every level and the challenge chapter count once for
    /// the whole run.
    /// </summary>
    public static void SetupEncryptValue()
    {
        var roots = GetRoots("hiddenwords");
        if (roots != null)
        {
            hiddenWordsArray = JsonUtility.FromJson<hiddenWordsM>(roots.text);
        }
    }

    /// <summary>
    /// The player's id for tags and purchases: made once and kept in the saves.
    /// </summary>
    public static void SetupUserID()
    {
        onesignal_userid = LoadGame("guid", string.Empty);
        if (onesignal_userid == string.Empty)
        {
            onesignal_userid = Guid.NewGuid().ToString();
            SaveGame("guid", onesignal_userid);
        }
    }

    public static void SaveGame(string key, string value)
    {
        PlayerPrefs.SetString(key, encryption.Encrypt(value, passLock));
    }

    public static void SaveGame(string key, int value)
    {
        SaveGame(key, value.ToString());
    }

    /// <summary>
    /// A missing value, or one that does not decrypt under passLock, gives the default.
    /// </summary>
    public static string LoadGame(string key, string defaultValue)
    {
        string plain;
        if (encryption.TryDecrypt(PlayerPrefs.GetString(key, string.Empty), passLock, out plain))
        {
            return plain;
        }

        return defaultValue;
    }

    public static int LoadGame(string key, int defaultValue)
    {
        int value;
        return int.TryParse(LoadGame(key, string.Empty), out value) ? value : defaultValue;
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Asset text decrypted under passLock; text that is not cipher text (the shipped data is
    /// plain) is returned as it is.
    /// </summary>
    public static string TryDecrypt_2V(string text)
    {
        string plain;
        if (Convert.TryFromBase64String(text, new byte[text.Length], out _) &&
            encryption.TryDecrypt(text, passLock, out plain))
        {
            return plain;
        }

        return text;
    }

    /// <summary>
    /// Level file of a normal chapter; null when that chapter is not shipped.
    /// </summary>
    public static TextAsset GetAssets(int chapter)
    {
        return GetRoots("chapter" + chapter);
    }

    public static TextAsset GetChallengeAssets(int chapter)
    {
        return GetRoots("challenge" + chapter);
    }

    public static TextAsset GetRoots(string name)
    {
        return Resources.Load(name) as TextAsset;
    }

    //#### Analytics and tags: no service here, so they go to the log.
    public static void SendTag(string key, int value)
    {
        Debug.Log("Tag: " + key + " = " + value);
    }

    public static void OnSendAnalyticsEvent(string category, string action, string label = null, long value = -1)
    {
        Debug.Log("Analytics: " + category + " / " + action + (label == null ? string.Empty : " / " + label) +
                  (value < 0 ? string.Empty : " / " + value));
    }

    public static void OnSendAnalyticsVersion()
    {
        Debug.Log("Analytics: Version " + Application.version + " / " + market_name);
    }
}

public interface IEncryption
{
    string Encrypt(string plainText, string password);
    bool TryDecrypt(string cipherText, string password, out string plainText);
}

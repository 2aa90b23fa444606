using UnityEngine;

/// <summary>
/// Shares the game: a screenshot of the finished chapter, or the store logo for the hidden-word
/// reward. ShareApp reports its own errors.
/// </summary>
public class GameShared : MonoBehaviour
{
    public static GameShared _gameshared;
    /// <summary>
    /// The chapter screenshot is taken at the screen size divided by this.
    /// </summary>
    public float screenshotSmallSize = 2f;

    void Awake()
    {
        _gameshared = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShareGameFull_Chapter()
    {
        var text = "فصل " + GameManager._interface.chapterNumber + " بازی فندق رو تموم کردم! تو هم امتحان کن.";
        StartCoroutine(new ShareApp().ShareImage(text, false, screenshotSmallSize));
        GameManager._interface.send_share_detail("chapter_share");
    }

    public void ShareGameFull_Reward()
    {
        var text = "با پیدا کردن کلمه‌های مخفی فندق جایزه گرفتم! تو هم بازی کن.";
        StartCoroutine(new ShareApp().ShareImage(text, true));
        GameManager._interface.send_share_detail("game_share");
    }
}

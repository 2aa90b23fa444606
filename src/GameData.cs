using System;
using UnityEngine;
using UnityEngine.UI;

public enum audioTy
{
    GameSound,
    Music
}

/// <summary>
/// Saved progress: the frontier (lastCh, lastLv), the chosen level (curCh, curLv), its absolute
/// number (allLv) and the highest absolute level reached (lalv). A new player is at 1, 1, 1.
/// </summary>
[System.Serializable]
public class store
{
    public int lastCh = 1;
    public int lastLv = 1;
    public int curCh = 1;
    public int curLv = 1;
    public int allLv = 1;
    public int lalv = 1;
}

/// <summary>
/// The values of one challenge day: id is (chapter, level) of the day's challenge level, len the
/// number of special words, points the day's best, max_points the day's target and specials the
/// found flags of the special words.
/// </summary>
[System.Serializable]
public class chmst
{
    public Vector2 id;
    public int len;
    public int points;
    public int max_points;
    public bool[] specials = new bool[0];
}

/// <summary>
/// The day's challenge as saved ("cht_name"): the saved values, the day it was set up, and mst,
/// the working copy that gameplay reads. A new store is dated today.
/// </summary>
[System.Serializable]
public class chstore : chmst
{
    public string date = DateTime.Now.ToString();
    public chmst mst = new chmst();

    public int getChapter { get; private set; }
    public int getLevel { get; private set; }

    /// <summary>
    /// The challenge belongs to one calendar day; on any other day it is over.
    /// </summary>
    public bool GetCloseChallenge()
    {
        return Convert.ToDateTime(date).Date != DateTime.Now.Date;
    }

    /// <summary>
    /// Takes the chapter and level from the working copy, after a load, a save or SetLevels.
    /// </summary>
    public void Restart()
    {
        getChapter = (int) mst.id.x;
        getLevel = (int) mst.id.y;
    }

    /// <summary>
    /// Sets today's challenge level.
    /// </summary>
    public void SetLevels(int chapter, int level)
    {
        id = mst.id = new Vector2(chapter, level);
        date = DateTime.Now.ToString();
        Restart();
    }

    /// <summary>
    /// Sizes the special-word flags to the level's special words, keeping flags already set.
    /// </summary>
    public void SpecialSetup(int count)
    {
        mst.len = count;
        Array.Resize(ref mst.specials, count);
    }

    /// <summary>
    /// True when every special word of the day has been found.
    /// </summary>
    public bool GetSpecials => Array.TrueForAll(mst.specials, found => found);
}

/// <summary>
/// Challenge statistics, saved as JSON under "ch_tag". re_* count today's replays and results.
/// </summary>
[System.Serializable]
public class chtag
{
    public int id;
    public int score;
    public int day_score;
    public int win;
    public int lost;
    public int reward;
    public int re_today;
    public int re_coins;
    public int re_video;
    public int special;
    public int re_today_pay;
    public int re_today_free;
    public int re_win;
    public int re_lost;
}

/// <summary>
/// Countdown in whole seconds on game time, or on unscaled time when unscaledTime is set (the hint
/// offer runs against the clock). Time spent paused does not count.
/// </summary>
public class chtime
{
    public bool timeout;
    public int max_time;
    private readonly bool unscaled;
    private float startTime;
    private float pauseTime;
    private bool paused;

    public chtime(int seconds, bool unscaledTime)
    {
        max_time = seconds;
        unscaled = unscaledTime;
        startTime = Now;
    }

    private float Now => unscaled ? Time.unscaledTime : Time.time;

    public void PauseTimer(bool pause)
    {
        if (pause == paused)
        {
            return;
        }

        if (pause)
        {
            pauseTime = Now;
        }
        else
        {
            startTime += Now - pauseTime;
        }

        paused = pause;
    }

    public void AddTimer(int seconds)
    {
        max_time += seconds;
    }

    /// <summary>
    /// Writes the time left as mm:ss; at 0 the timer is out.
    /// </summary>
    public void TextUpdate(Text timeText)
    {
        var left = Math.Max(0, (int) Math.Ceiling(max_time - ((paused ? pauseTime : Now) - startTime)));
        timeText.text = (left / 60).ToString("00") + ":" + (left % 60).ToString("00");
        if (left <= 0)
        {
            timeout = true;
        }
    }
}

/// <summary>
/// Hint offer from the server settings, saved under "offst": count is the discount in percent,
/// date the end of the offer, time its length in seconds.
/// </summary>
[System.Serializable]
public class storeT
{
    public string id;
    public int count;
    public string date;
    public int time;
    public bool endTime;
    public string type;
}

[System.Serializable]
public class scvalve
{
    public int id;
    public int value;
    public int full_value;
}

[System.Serializable]
public class vdStatus
{
    public bool videoAdsAvailable;
    public bool videoAdsPlayFailed;
    public bool videoAdsIsDone;
}

[System.Serializable]
public class ban_sho
{
    public string url;
    public bool status;
}

/// <summary>
/// The server settings file: new_message is for the current version, old_message for older builds.
/// </summary>
[System.Serializable]
public class sr_msg_man
{
    public sr_msg old_message;
    public sr_msg new_message;
}

[System.Serializable]
public class sr_msg
{
    public string last_version = string.Empty;
    public int video_ads;
    public int video_ads_time;
    public int level_start_banners;
    public string package_installed = string.Empty;
    public bool hint_offer_active;
    public string hint_offer_id = string.Empty;
    public int hint_offer_discount;
    public string hint_offer_date = string.Empty;
    public bool hint_date_support;
    public int hint_offer_time;
    public bool hint_show_timer;
    public bool free_challenge;
    public bool open_challenge;
    public int evrevio_banner_ads;
    public bool menu_banner;
    public bool windows_banner;
    public bool level_banner;
    public int level_counter_banner;
    public int ads_timer;
    public int ads_pause_timer;
    public bool extra_shop_package;
    public bool push_new_update;
    public bool enabled;
    public string message_file = string.Empty;
    public string start_date = string.Empty;
    public string end_date = string.Empty;
    public string message_id = string.Empty;
    public string message_title = string.Empty;
    public string message_button = string.Empty;
    public int message_scale;
    public string message_text = string.Empty;
    public string button_event = string.Empty;
}

/// <summary>
/// One download through the engine's WWW, polled: get_response is 0 until it ends, then 1 on
/// success or -1 on failure; get_content is the body, empty on failure.
/// </summary>
public class get_com
{
    private WWW request;

    public void SetURL(string url)
    {
        request = new WWW(url);
    }

    public int get_response
    {
        get
        {
            if (!request.isDone)
            {
                return 0;
            }

            return string.IsNullOrEmpty(request.error) ? 1 : -1;
        }
    }

    public string get_content => get_response == 1 ? request.text : string.Empty;
}

/// <summary>
/// The "hiddenwords" resource: levels[i] holds the hidden words of absolute level i + 1, and
/// challenges is the number of challenge chapters.
/// </summary>
[System.Serializable]
public class hiddenWordsM
{
    public int challenges;
    public hiddenWordsL[] levels;
}

[System.Serializable]
public class hiddenWordsL
{
    public string[] words;
}

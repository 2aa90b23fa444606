/*
 * Serializable classes that hold chapter menu references and level data. chpN links scene objects,
 * item templates and sprites for the chapter and level lists. The other classes describe levels,
 * word lists, word meanings and per-chapter counts.
 */
using UnityEngine;

[System.Serializable]
public class chpN
{
    public GameObject mainRoot;
    public GameObject chapterRoot;
    public GameObject loadingUI;
    public ItemScript newChapter;
    public ItemScript levelChapterUI;
    /// <summary>
    /// Unity does not serialize chapters, so it starts empty in the Inspector and must be filled at
    /// runtime.
    /// </summary>
    [System.NonSerialized]
    public ItemScript[] chapters;
    public ItemScript[] levels;
    public RectTransform content;
    public int maxChapters = 10;
    public int maxChallenges = 10;
    public Sprite restart;
    public Sprite start;
    public Sprite startOff;
    public Sprite flagOn;
    public Sprite flagOff;
}

[System.Serializable]
public class chapterM
{
    /// <summary>
    /// Each chapter is a list of levels; chapterM2 holds the same kind of list using wordCA2.
    /// </summary>
    public wordCA[] levels;
}

[System.Serializable]
public class chapterM2
{
    public wordCA2[] levels;
}

[System.Serializable]
public class wordCA
{
    public string id;
    public string mainWordText;
    public int starsNumber;
    public int startChallenge;
    public int endChallenge;
    public string[] words;
    public string[] hiddenWord;
}

[System.Serializable]
public class wordCA2
{
    public string id;
    public string mainWordText;
	public int starsNumber ;
	public string[] words;
	public string[] hiddenWord;
}


[System.Serializable]
public class wmean
{
    public string name;
    public string mean;
}
[System.Serializable]
public class wdic
{
    public wmean[] wordsMean;
}

[System.Serializable]
public class wordCB
{
    public bool enabled;
    public string mainAnswer;
}


[System.Serializable]
public class chStr
{
    public int words;
    public int hideWords;
    public int[] levels;
}

using UnityEngine;

/// <summary>
/// One answer row: the word and its letter cells, in reading order.
/// </summary>
public class WordLineScript : MonoBehaviour
{
    public string mainWord = string.Empty;
    public WordWriteText[] totalWords;
    public int coinsStarsNumber;
    public bool canChallengeDisaplay;
    public bool displayWordsCompleted;

    public void WriteLine()
    {
        gameObject.SetActive(true);
        for (var i = 0; i < totalWords.Length; i++)
        {
            totalWords[i].WriteWord();
        }

        displayWordsCompleted = true;
    }

    /// <summary>
    /// Reveals the first letter not yet shown. Returns false when every letter was already shown.
    /// </summary>
    public bool SetDisplayConnectWord()
    {
        var revealed = false;
        for (var i = 0; i < totalWords.Length; i++)
        {
            if (!totalWords[i].displayWord)
            {
                totalWords[i].DisplayWord();
                revealed = true;
                break;
            }
        }

        displayWordsCompleted = totalWords[totalWords.Length - 1].displayWord;
        return revealed;
    }
}

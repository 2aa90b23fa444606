using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter cell of an answer row. The cell stays empty until its row is written or a hint
/// reveals its letter.
/// </summary>
public class WordWriteText : MonoBehaviour
{
    public Text mainText;
    public string mainWord = string.Empty;
    /// <summary>
    /// Set on the star cells of the last row. Writing the word turns them back into normal cards.
    /// </summary>
    public bool changeBackg;
    public GameObject coinsStar;
    public bool displayWord;

    public void WriteWord()
    {
        mainText.text = mainWord;
        displayWord = true;
        if (changeBackg)
        {
            changeBackg = false;
            GetComponent<Image>().sprite = GameManager._interface.normalCard;
            coinsStar.SetActive(false);
        }
    }

    public void DisplayWord()
    {
        mainText.text = mainWord;
        displayWord = true;
    }
}

using UnityEngine;

/// <summary>
/// Widens the written-word panel with the word being swiped.
/// </summary>
public class TextMaterial : MonoBehaviour
{
    public float minWidth = 80f;
    public float letterWidth = 40f;

    void Update()
    {
        ScaleUpdate();
    }

    public void ScaleUpdate()
    {
        var rt = GetComponent<RectTransform>();
        var letters = GameManager._interface.WriteWordText.text.Length;
        rt.sizeDelta = new Vector2(minWidth + letterWidth * letters, rt.sizeDelta.y);
    }
}

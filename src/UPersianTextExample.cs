/*
 * Sets raw Persian text on an RtlText in Awake and prints three strings. The first is the getter's
 * result, with the layout's line breaks and the right-to-left fix. The second is the raw text, and
 * the third is the raw text fixed without any line breaks.
 */
using UnityEngine;
using UPersian.Utils;

public class UPersianTextExample : MonoBehaviour
{
    [SerializeField]
    private UPersian.Components.RtlText upText;

	void Awake ()
    {
        upText.text = "سلام بدون نیاز به تغییر متن!";

        print(upText.text);
        print(upText.BaseText); 
        print(upText.BaseText.RtlFix());
    }
}

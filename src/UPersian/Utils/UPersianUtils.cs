/*
 * Extension methods for right-to-left text. RtlFix prepares a string by swapping letters around a
 * call to ArabicFixer.Fix. IsRtl reports whether a string holds any character from the Arabic
 * block or from Arabic Presentation Forms-B.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        public static string RtlFix(this string str)
        {
            // Two Persian letters are swapped for Arabic presentation forms before ArabicFixer
            // runs.
            str = str.Replace('ی', 'ﻱ')
                                    .Replace('ک', 'ﻙ');

            str = ArabicFixer.Fix(str, true, false);

            // After the fixer, one presentation form is mapped back to a base letter.
            str = str.Replace('ﺃ', 'آ');

            return str;
        }

        public static bool IsRtl(this string str)
        {
            bool final = false;

            // Any single matching character makes the result true; an empty string gives false,
            // and null throws in foreach.
            foreach (var c in str)
                if ((c >= 0x600 && c <= 0x6ff) || (c >= 0xfe70 && c <= 0xfeff))
                {
                    final = true;
                    break;
                }

            return final;
        }
    }
}

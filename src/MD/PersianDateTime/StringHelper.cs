/*
 * Rewrites a string so that Arabic-Indic and Persian digit characters become ASCII digits and
 * every other character is copied unchanged, scanning the input one character at a time into a
 * StringBuilder.
 */
using System.Text;

namespace MD.PersianDateTime
{
    internal static class StringHelper
    {
        public static string ConvertDigitsToLatin(string inputString)
        {
            var stringBuilder = new StringBuilder();
            // A null inputString throws here, and an empty one yields an empty result.
            foreach (var inputChar in inputString)
                switch (inputChar)
                {
                    // Each pair of cases maps the Arabic-Indic and the Persian form of one digit
                    // to the same ASCII digit, so "a۱٢b" becomes "a12b".
                    case '٠':
                    case '۰':
                        stringBuilder.Append('0');
                        break;
                    case '١':
                    case '۱':
                        stringBuilder.Append('1');
                        break;
                    case '٢':
                    case '۲':
                        stringBuilder.Append('2');
                        break;
                    case '٣':
                    case '۳':
                        stringBuilder.Append('3');
                        break;
                    case '٤':
                    case '۴':
                        stringBuilder.Append('4');
                        break;
                    case '٥':
                    case '۵':
                        stringBuilder.Append('5');
                        break;
                    case '٦':
                    case '۶':
                        stringBuilder.Append('6');
                        break;
                    case '٧':
                    case '۷':
                        stringBuilder.Append('7');
                        break;
                    case '٨':
                    case '۸':
                        stringBuilder.Append('8');
                        break;
                    case '٩':
                    case '۹':
                        stringBuilder.Append('9');
                        break;
                    // Letters, punctuation and digits that are already ASCII pass through, so
                    // "x۵9" returns "x59".
                    default:
                        stringBuilder.Append(inputChar);
                        break;
                }

            return stringBuilder.ToString();
        }
    }
}

using System;
using System.Globalization;

namespace MD.PersianDateTime
{
    /// <summary>
    /// A date in the Persian (Solar Hijri) calendar, written with Persian month names and digits.
    /// </summary>
    public class PersianDateTime
    {
        private static readonly string[] monthNames =
        {
            "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
            "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
        };

        private static readonly PersianCalendar calendar = new PersianCalendar();
        private readonly DateTime dateTime;

        private PersianDateTime(DateTime dateTime)
        {
            this.dateTime = dateTime;
        }

        public static PersianDateTime Now => new PersianDateTime(DateTime.Now);

        /// <summary>
        /// "MMMM" gives the month name and "yyyy" the four-digit year, e.g. "MMMM yyyy" gives
        /// "دی ۱۳۹۷" for 2018-12-25; other characters are kept.
        /// </summary>
        public string ToString(string format)
        {
            var year = calendar.GetYear(dateTime).ToString("0000");
            var digits = new char[year.Length];
            for (var i = 0; i < year.Length; i++)
            {
                digits[i] = (char) ('۰' + (year[i] - '0'));
            }

            return format.Replace("yyyy", new string(digits))
                .Replace("MMMM", monthNames[calendar.GetMonth(dateTime) - 1]);
        }
    }
}

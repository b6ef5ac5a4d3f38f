/*
 * Parses a date string against an exact format pattern using the invariant culture, so input must
 * match that pattern character for character.
 */
using System;
using System.Globalization;
using Prirenor.Settings;

namespace PrireNor.Globalization
{
    public class DateTimeManager
    {
        public static DateTime DateTimeParse(string dateString, string dateFormat)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
             return DateTime.ParseExact(dateString, dateFormat, culture);
              
        }

    }
}

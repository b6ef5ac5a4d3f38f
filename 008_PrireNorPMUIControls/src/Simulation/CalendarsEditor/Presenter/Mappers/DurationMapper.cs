/*
 * Converts between compact date-time strings, xs:duration strings and a fixed set of duration
 * labels such as "5m", "0.5d" and "1w" for the calendars editor. The two-argument GetDuration
 * parses both dates with GetDateTime and snaps their difference to the nearest label. GetEndDate
 * runs the other way: it turns a label back into a TimeSpan through GetDurationTimeSpan and adds
 * it to a parsed start date. Each label GetDuration can return has a matching case in
 * GetDurationTimeSpan, so a label taken from a date pair can be turned back into an end date. The
 * class keeps no state between calls.
 */
using System;
using System.Xml;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    public class DurationMapper : IDurationMapper
    {
        #region IDurationMapper Members

        /// <summary>
        /// Formats an xs:duration as "ddd,hh:mm:ss". For example, "P1DT2H3M4S" gives
        /// "001,02:03:04". XmlConvert throws FormatException if the input is not a valid duration.
        /// </summary>
        public string GetDuration(string iso8601Time)
        {
            TimeSpan time = XmlConvert.ToTimeSpan(iso8601Time);

            var days = time.Days.ToString();
            var hours = time.Hours.ToString();
            var minutes = time.Minutes.ToString();
            var seconds = time.Seconds.ToString();

            // Days are padded to three digits. A one-digit value gets "00" and becomes three long,
            // so the next check skips it. A two-digit value gets "0", so 12 becomes "012".
            if (days.Length == 1)
                days = days.Insert(0, "00");

            if (days.Length == 2)
                days = days.Insert(0, "0");

            // Hours, minutes and seconds are each padded to two digits.
            if (hours.Length == 1)
                hours = hours.Insert(0, "0");

            if (minutes.Length == 1)
                minutes = minutes.Insert(0, "0");

            if (seconds.Length == 1)
                seconds = seconds.Insert(0, "0");

            return string.Format("{0},{1}:{2}:{3}", days, hours, minutes, seconds);
        }

        /// <summary>
        /// Parses the compact form "yyyyMMddTHHmmss" by fixed character positions. Input without a
        /// 'T' fails when index 1 is read. Short parts make Substring throw, and impossible values
        /// make the DateTime constructor throw.
        /// </summary>
        public DateTime GetDateTime(string iso8601DateTime)
        {
            var dateTime = iso8601DateTime;

            var datetimeArray = dateTime.Split(new[] { 'T' });
            string datePart = datetimeArray[0];
            string timePart = datetimeArray[1];

            return new DateTime(int.Parse(datePart.Substring(0, 4)), int.Parse(datePart.Substring(4, 2)), int.Parse(datePart.Substring(6, 2)), int.Parse(timePart.Substring(0, 2)), int.Parse(timePart.Substring(2, 2)), int.Parse(timePart.Substring(4, 2)));
        }

        /// <summary>
        /// Snaps the span between two dates to the nearest preset label. Most thresholds lie
        /// halfway between neighbouring labels. For example, 40 minutes is not under 22.5 but is
        /// under 45, so it gives "30m". A negative span gives "0m", and 24.5 days or more gives
        /// "4w".
        /// </summary>
        public string GetDuration(string iso8601StartDate, string iso8601EndDate)
        {
            var start = GetDateTime(iso8601StartDate);
            var end = GetDateTime(iso8601EndDate);

            var duration = end - start;
            
            if (duration.TotalMinutes < 1)
            {
                return "0m";
            }
            
            if (duration.TotalMinutes < 7.5)
            {   
                return "5m";
            }
            if (duration.TotalMinutes < 12.5)
            {
                return "10m";
            }
            if (duration.TotalMinutes < 22.5)
            {
                return "15m";
            }
            if (duration.TotalMinutes < 45)
            {
                return "30m";
            }
            if (duration.TotalMinutes < 90)
            {
                return "1h";
            }
            if (duration.TotalMinutes < 150)
            {
                return "2h";
            }
            if (duration.TotalMinutes < 210)
            {
                return "3h";
            }
            if (duration.TotalMinutes < 270)
            {
                return "4h";
            }
            if (duration.TotalMinutes < 330)
            {
                return "5h";
            }
            if (duration.TotalMinutes < 390)
            {
                return "6h";
            }
            if (duration.TotalMinutes < 450)
            {
                return "7h";
            }
            if (duration.TotalMinutes < 510)
            {
                return "8h";
            }
            if (duration.TotalMinutes < 570)
            {
                return "9h";
            }
            if (duration.TotalMinutes < 630)
            {
                return "10h";
            }
            // 630 to 900 minutes, that is 10.5 to 15 hours, maps to half a day (12h).
            if (duration.TotalMinutes < 900)
            {
                return "0.5d";
            }
            // This check uses hours, not minutes: 15 to 21 hours maps to "18h".
            if (duration.TotalHours < 21)
            {
                return "18h";
            }
            if (duration.TotalDays < 1.5)
            {
                return "1d";
            }
            if (duration.TotalDays < 2.5)
            {
                return "2d";
            }
            if (duration.TotalDays < 3.5)
            {
                return "3d";
            }
            if (duration.TotalDays < 4.5)
            {
                return "4d";
            }
            // From 4.5 to 10.5 days, the span rounds to one week.
            if (duration.TotalDays < 10.5)
            {
                return "1w";
            }
            if (duration.TotalDays < 17.5)
            {
                return "2w";
            }
            if (duration.TotalDays < 24.5)
            {
                return "3w";
            }

            return "4w";
        }

        /// <summary>
        /// Adds the span for a duration label to the start date. The result uses the same compact
        /// format that GetDateTime reads. The invariant culture keeps the digits and separators
        /// independent of the user's locale.
        /// </summary>
        public string GetEndDate(string iso8601StartDate, string duration)
        {
            var start = GetDateTime(iso8601StartDate);
            var durationTimeSpan = GetDurationTimeSpan(duration);

            var end = start.Add(durationTimeSpan);

            return end.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps each label GetDuration can produce back to its fixed span, so "0.5d" is 12 hours
        /// and "1w" is 7 days. Labels are matched exactly and are case-sensitive.
        /// </summary>
        private TimeSpan GetDurationTimeSpan(string duration)
        {
            switch (duration)
            {
                case "0m":
                    return new TimeSpan();
                case "5m":
                    return new TimeSpan(0, 5, 0);
                case "10m":
                    return new TimeSpan(0, 10, 0);
                case "15m":
                    return new TimeSpan(0, 15, 0);
                case "30m":
                    return new TimeSpan(0, 30, 0);
                case "1h":
                    return new TimeSpan(1, 0, 0);
                case "2h":
                    return new TimeSpan(2, 0, 0);
                case "3h":
                    return new TimeSpan(3, 0, 0);
                case "4h":
                    return new TimeSpan(4, 0, 0);
                case "5h":
                    return new TimeSpan(5, 0, 0);
                case "6h":
                    return new TimeSpan(6, 0, 0);
                case "7h":
                    return new TimeSpan(7, 0, 0);
                case "8h":
                    return new TimeSpan(8, 0, 0);
                case "9h":
                    return new TimeSpan(9, 0, 0);
                case "10h":
                    return new TimeSpan(10, 0, 0);
                case "0.5d":
                    return new TimeSpan(12, 0, 0);
                case "18h":
                    return new TimeSpan(18, 0, 0);
                case "1d":
                    return new TimeSpan(1, 0, 0, 0);
                case "2d":
                    return new TimeSpan(2, 0, 0, 0);
                case "3d":
                    return new TimeSpan(3, 0, 0, 0);
                case "4d":
                    return new TimeSpan(4, 0, 0, 0);
                case "1w":
                    return new TimeSpan(7, 0, 0, 0);
                case "2w":
                    return new TimeSpan(14, 0, 0, 0);
                case "3w":
                    return new TimeSpan(21, 0, 0, 0);
                case "4w":
                    return new TimeSpan(28, 0, 0, 0);    
            }

            // Any other label, including null, ends up here.
            throw new ArgumentException(Messages.DurationMapper_InvalidDuration);
        }

        #endregion
    }
}

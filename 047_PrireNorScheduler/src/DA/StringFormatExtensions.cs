using System.Globalization;

namespace PrireNor.Scheduler.DA
{
    /// <summary>
    /// string.Format as an extension, as Scheduler20DA builds its statements ("...{0}...".FormatWith(table)).
    /// </summary>
    internal static class StringFormatExtensions
    {
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}

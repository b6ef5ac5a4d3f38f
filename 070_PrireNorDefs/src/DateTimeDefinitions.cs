/*
 * Shared date and time format strings. The JSON and display forms put the month before the day.
 * The XML forms use year-month-day order with a literal T, and the long one adds seven
 * fractional-second digits and an offset.
 */
namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CDateTimeDefinitions.
    /// </summary>
    public class DateTimeDefinitions
    {
        public static string jsonDateTimeFormat = "MM/dd/yyyy HH:mm:ss";
        public static string jsonDateFormat = "MM/dd/yyyy";
        public static string dateTimeFormat = "MM/dd/yyyy HH:mm";
        public static string xmlDateFormat = "yyyy-MM-dd'T'HH:mm:ss.fffffffzzz";
        public static string xmlShortDateFormat = "yyyy-MM-dd'T'HH:mm:ss";
    }
}

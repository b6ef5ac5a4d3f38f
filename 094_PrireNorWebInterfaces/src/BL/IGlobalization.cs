using System;
using System.Globalization;

namespace PrireNor.Web.Interfaces.BL
{
    /// <summary>
    /// Interface IGlobalization
    /// </summary>
    public interface IGlobalization
    {
        /// <summary>
        /// Convert the date specified to the client culture by the specified timezone and format.
        /// </summary>
        /// <param name="datetime">The datetime.</param>
        /// <param name="timezone">The timezone.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        string ServerDateToClientStringDateWithCulture(DateTime datetime, string timezone, CultureInfo culture, string format = null);
        /// <summary>
        /// Converts a server date into the client's time zone and returns it as a DateTime rather
        /// than a formatted string.
        /// </summary>
        DateTime ServerDateToClientDateWithCulture(DateTime datetime, string timezone);

        /// <summary>
        /// The server date in the client's time zone when it has a time part; a plain date (midnight) is
        /// returned as it is (017's ExpressionTagHandler and MapInfoProvider).
        /// </summary>
        DateTime ServerDateToClientDateWhenDateHasTime(DateTime datetime, string timezone);
    }
}

using System;

namespace PrireNor.Scheduler.AsynchExecution
{
    /// <summary>
    /// Provides a set of extension methods for <see cref="DateTime"/>.
    /// </summary>
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Calculates the number of years that passed up until given <paramref name="to"/> date. 
        /// </summary>
        /// <param name="from">From</param>
        /// <param name="to">To</param>
        /// <returns>The number of years that passed uptil <paramref name="to"/>.</returns>
        public static int DifferenceInYears(this DateTime to, DateTime from)
        {
            // adjust if anniversary have not passed yet
            return to.Month > from.Month || (to.Month == from.Month && to.Day >= from.Day)
                ? to.Year - from.Year
                : to.Year - from.Year - 1;
        }

        /// <summary>
        /// Calculates the number of Months that passed up until given <paramref name="to"/> date. 
        /// </summary>
        /// <param name="from">From</param>
        /// <param name="to">To</param>
        /// <returns>The number of year Months that passed uptil <paramref name="to"/>.</returns>
        public static int DifferenceInMonths(this DateTime to, DateTime from)
        {
            // Both dates are turned into absolute month counts so that year boundaries subtract
            // correctly.
            var totalMonths = to.Year * 12 + to.Month;
            var compareMonths = from.Year * 12 + from.Month;

            // A month counts only once the day of month is reached. For example, from Jan 31 to
            // Feb 28 gives 0, and to Mar 31 gives 2.
            return to.Day >= from.Day
                ? totalMonths - compareMonths
                : totalMonths - compareMonths - 1;

        }
    }
}

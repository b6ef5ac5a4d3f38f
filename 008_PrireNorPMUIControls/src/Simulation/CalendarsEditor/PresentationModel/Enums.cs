/*
 * Internal enums for recurrence kind, range end, weekday, ordinal and month choices.
 */
namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    internal enum RecurrenceType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    internal enum RecurrenceRangeType
    {
        Forever,
        Ocurrences,
        Until
    }

    /// <summary>
    /// With no explicit values, the seven members take 0 through 6 in declaration order.
    /// </summary>
    internal enum WeekDays
    {
        SU,
        MO,
        TU,
        WE,
        TH,
        FR,
        SA
    }

    internal enum Ordinals
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        /// <summary>
        /// Last is -1 rather than 5, so it sorts below First as an integer.
        /// </summary>
        Last = -1
    }

    internal enum Months
    {
        /// <summary>
        /// Numbering starts at 1, so January casts to 1, as DateTime.Month reports it.
        /// </summary>
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }
}

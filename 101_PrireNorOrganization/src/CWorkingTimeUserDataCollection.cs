/*
 * Picks the calendar row for a date. First it looks for a row with WeekDay 0 whose date range
 * covers the date. Failing that, it looks for a row for that weekday, with Sunday stored as 1 up
 * to Saturday as 7. If neither exists, it builds a working day with empty intervals. The search is
 * linear, through the base int indexer.
 */
using System;
using Prirenor.UtilCommon;

namespace PrireNor.Organization
{
    public class CWorkingTimeUserDataCollection : CTimeDataCollection
    {
        public override CWorkingTimeData this[System.DateTime dt]
        {
            get
            {
                int diaSemana = 0;

                // Rows with WeekDay 0 are searched first, so a date-specific row overrides the
                // weekday rows for dates inside its range.
                CWorkingTimeData workCalendar = FindRowCoveringDate(0, dt);

                if (workCalendar == null)
                {
                    System.DayOfWeek d = dt.DayOfWeek;
                    // DayOfWeek maps to 0 to 6 and is stored shifted by one; for example, a
                    // Wednesday gives 3, and rows with WeekDay 4 are searched.
                    switch (d)
                    {
                        case System.DayOfWeek.Sunday:
                            diaSemana = 0;
                            break;
                        case System.DayOfWeek.Monday:
                            diaSemana = 1;
                            break;
                        case System.DayOfWeek.Tuesday:
                            diaSemana = 2;
                            break;
                        case System.DayOfWeek.Wednesday:
                            diaSemana = 3;
                            break;
                        case System.DayOfWeek.Thursday:
                            diaSemana = 4;
                            break;
                        case System.DayOfWeek.Friday:
                            diaSemana = 5;
                            break;
                        case System.DayOfWeek.Saturday:
                            diaSemana = 6;
                            break;
                        default:
                            break;
                    }

                    // If no row matches, workCalendar is left null.
                    workCalendar = FindRowCoveringDate(diaSemana + 1, dt);
                }

                // If no row covers the date, a working day with no intervals is returned. The
                // result is never null.
                if (workCalendar == null)
                {
                    workCalendar = new CWorkingTimeData(0, 0, true, dt, dt, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return workCalendar;
            }
        }

        /// <summary>
        /// Returns the first row with the given WeekDay whose range covers the date, or null.
        /// </summary>
        private CWorkingTimeData FindRowCoveringDate(int weekDay, System.DateTime dt)
        {
            // Returns the first match in insertion order, so any later overlapping row with the
            // same WeekDay is never chosen.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].WeekDay == weekDay && UtilCommons.IsBetweenDates(this[i].FromDate, this[i].ToDate, dt))
                {
                    return this[i];
                }
            }
            return null;
        }
    }
}

/*
 * Carries the running state of one forward date search: the day being examined, the minutes of
 * work still to place, and the minute of day found, where -1 means none found yet. The solver sets
 * Time once a work range can hold the remaining duration. That stops KeepLooking and lets
 * ResultDate build the answer.
 */
using System;
using System.Collections.Generic;
using Prirenor.Organization.Calendars.Entities;
using Prirenor.Organization.Calendars.Helper;

namespace Prirenor.Organization.Calendars.Solver
{
    class SolutionDateData
    {
        #region Privates
        private int _time;
        private int _durationLeft;
        private DateTime _fromDate;
        #endregion Privates

        #region Constructors
        internal SolutionDateData(DateTime fromDate, int durationLeft)
        {
            _time = -1;
            _durationLeft = durationLeft;
            _fromDate = fromDate;
        }
        #endregion Constructors

        #region Internal Methods
        internal bool KeepLooking()
        {
            return _time == -1;
        }

        internal List<WorkTimeVO> DayWorkTimes(WorkCalendarConfiguration configuration)
        {
            int intDate = WorkCalendarHelper.ConvertDateToInt(_fromDate);

            return configuration.DayWorkTimes(_fromDate, intDate);
        }
        #endregion Internal Methods

        #region Properties
        internal DateTime ResultDate
        {
            get
            {
                // Minute 1440 would need hour 24, which DateTime rejects, so it becomes 23:59.
                // Other values convert directly; for example, 640 gives 10:40.
                _time = _time == 1440 ? 1439 : _time;

                // Also overwrites the stored date, and keeps the seconds of the date that was
                // passed in.
                _fromDate = new DateTime(_fromDate.Year,
                    _fromDate.Month,
                    _fromDate.Day,
                    _time / 60,
                    _time % 60,
                    _fromDate.Second);

                return _fromDate;
            }
        }

        internal DateTime Date
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        internal int DurationLeft
        {
            get { return _durationLeft; }
            set { _durationLeft = value; }
        }

        internal int Time
        {
            get { return _time; }
            set { _time = value; }
        }
        #endregion Properties
    }
}

using System;

namespace Prirenor.Organization.Calendars.Entities
{
    /// <summary>
    /// This class defines the range hours where the calendar work time is available.
    /// Note: Range lower bound go with startTime and higher bound with the endTime, both in minutes of the day and both included.
    /// </summary>
    internal class WorkTimeVO
    {
        #region Privates

        private int _startTime;
        private int _endTime;
        private int _duration;
        
        #endregion Privates

        #region Constructor
        
        internal WorkTimeVO(int startHour, int startMin, int endHour, int endMin)
        {
            _startTime = startHour * 60 + startMin;
            _endTime = endHour * 60 + endMin;
            _duration = _endTime - _startTime;
        }
        
        #endregion

        #region Getter Hours

        internal int StartTime
        {
            get { return _startTime; }
        }

        internal int EndTime
        {
            get { return _endTime; }
        }

        internal int Duration
        {
            get { return _duration; }
        }        

        #endregion

        #region	Methods
        /// <summary>
        /// Both bounds are inclusive, so a time equal to EndTime counts as inside the range.
        /// </summary>
        internal bool ContainsTime(int time)
        {
            return _startTime <= time && time <= _endTime;
        }
        #endregion	Methods
    }
}

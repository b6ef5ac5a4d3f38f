/*
 * Stores a work interval as minutes since midnight; for example, 8:30 to 12:00 gives StartTime
 * 510, EndTime 720 and Duration 210.
 */
namespace Prirenor.UtilCommon.Organization.Calendars.Entities
{
    /// <summary>
    /// Defines a time of work on a day.
    /// </summary>
    public class WorkTimeVO
    {
        private int _startTime;
        private int _endTime;
        private int _duration;

        public int StartTime
        {
            get { return _startTime; }
        }

        public int EndTime
        {
            get { return _endTime; }
        }

        public int Duration
        {
            get { return _duration; }
        }

        public bool ContainsTime(int time)
        {
            // Inclusive at both ends, so the minute at which the interval ends still counts as
            // contained.
            return _startTime <= time && time <= _endTime;
        }

        public WorkTimeVO(int startHour, int startMin, int endHour, int endMin)
        {
            _startTime = (startHour * 60) + startMin;
            _endTime = (endHour * 60) + endMin;
            _duration = _endTime - _startTime;
        }
    }
}

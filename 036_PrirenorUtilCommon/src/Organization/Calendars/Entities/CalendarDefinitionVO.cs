/*
 * Describes one kind of day: whether it is working, plus the list of work intervals filled through
 * AddWorkTime.
 */
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Organization.Calendars.Entities
{
    /// <summary>
    /// Define a day including is answer time.
    /// </summary>
    public class CalendarDefinitionVO
    {
        public bool IsWorking
        {
            get { return _isWorking; }

        }

        public CalendarDefinitionVO(bool isWorking)
        {
            _isWorking = isWorking;
            _workTimes = new List<WorkTimeVO>();
        }

        private bool _isWorking;
        private List<WorkTimeVO> _workTimes;

        public List<WorkTimeVO> WorkTimes
        {
            get { return _workTimes; }
        }

        /// <summary>
        /// Appends in call order with no sorting or overlap check; WorkTimes hands out this same
        /// list, so callers see and can change it.
        /// </summary>
        public void AddWorkTime(WorkTimeVO workTime)
        {
            _workTimes.Add(workTime);
        }
    }
}

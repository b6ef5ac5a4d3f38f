/*
 * Describes one kind of day: a working flag fixed at construction and a list of work time ranges
 * that only grows through AddWorkTime. The forward solver walks that list in the order the ranges
 * were added.
 */
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Entities
{
    #region BEGIN: How for each dayOfWeek calendar configuration
    /// <summary>
    /// This class defines whether a day is working and the work time ranges available on it.
    /// </summary>
    public class CalendarDefinitionVO
    {
        #region Privates

        private bool _isWorking;
        private List<WorkTimeVO> _workTimes;

        #endregion Privates

        #region Getter Hours

        public bool IsWorking
        {
            get { return _isWorking; }
        }

        #endregion

        #region Constructor

        internal CalendarDefinitionVO(bool isWorking)
        {
            _isWorking = isWorking;
            _workTimes = new List<WorkTimeVO>();
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// Returns the stored list itself, so callers that get it through the configuration share
        /// this definition's ranges and can change them.
        /// </summary>
        internal List<WorkTimeVO> WorkTimes
        {
            get { return _workTimes; }
        }

        internal void AddWorkTime(WorkTimeVO workTime)
        {
            _workTimes.Add(workTime);
        }

        #endregion Internal Members
    }

    #endregion END: How for each dayOfWeek calendar configuration
}

using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Represent the timer event used in the Message start event.
    /// </summary>
    [Serializable]
    public class TimerEventDetail : EventDetail, ICopiable, ICloneable
    {
        /// <summary>
        /// Create an instance Timer event detail.
        /// </summary>
        public TimerEventDetail() { }

        private TimeDateExpression timeDate;
        private TimeDateExpression timeCycle;
        /// <summary>
        /// Gets the event detail type
        /// </summary>
        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Timer; }
        }
        /// <summary>
        /// Gets or sets the time date.
        /// </summary>
        /// <value>
        /// The time date.
        /// </value>
        public TimeDateExpression TimeDate
        {
            get { return this.timeDate; }
            set { this.timeDate = value; }
        }
        /// <summary>
        /// Gets or sets the time cycle.
        /// </summary>
        /// <value>
        /// The time cycle.
        /// </value>
        public TimeDateExpression TimeCycle
        {
            get { return this.timeCycle; }
            set { this.timeCycle = value; }
        }

        /// <summary>
        /// Cost and duration are shown in the General property group for the modeler application.
        /// </summary>
        int _baCost;
        /// <summary>
        /// Gets or sets the cost to launch the timer event.
        /// </summary>
        /// <value>
        /// The cost.
        /// </value>
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost
        {
            get { return _baCost; }
            set { _baCost = value; }
        }
        /// <summary>
        /// The duration defaults to 0 rather than null, so an unset duration reads as zero.
        /// </summary>
        int? _baDuration = 0;
        /// <summary>
        /// Gets or sets the duration to launch the timer event.
        /// </summary>
        /// <value>
        /// The duration.
        /// </value>
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BADuration
        {
            get { return _baDuration; }
            set { _baDuration = value; }
        }
        object _baSchedule;
        /// <summary>
        /// Gets or sets the schedule to launch the timer event.
        /// </summary>
        /// <value>
        /// The schedule.
        /// </value>
        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public object BASchedule
        {
            get { return _baSchedule; }
            set { _baSchedule = value; }
        }
        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            TimerEventDetail timeDetail = obj as TimerEventDetail;
            if (timeDetail != null)
            {
                // The expressions are deep-cloned, but a null source leaves this object's current
                // values in place instead of clearing them.
                if (timeDetail.timeDate != null)
                {
                    this.timeDate = (TimeDateExpression)timeDetail.timeDate.Clone();
                }
                if (timeDetail.timeCycle != null)
                {
                    this.timeCycle = (TimeDateExpression)timeDetail.timeCycle.Clone();
                }
                this._baCost = timeDetail._baCost;
                this._baDuration = timeDetail._baDuration;
                // The schedule is an object and is shared by reference, not cloned.
                this._baSchedule = timeDetail._baSchedule;
            }
        }

        #endregion  

        #region ICloneable

        public override object Clone()
        {
            TimerEventDetail timeDetail = new TimerEventDetail();
            timeDetail.CopyFrom(this);
            return timeDetail;
        }

        #endregion  
    }
}

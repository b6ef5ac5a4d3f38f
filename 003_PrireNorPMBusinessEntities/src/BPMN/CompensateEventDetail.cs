/*
 * Represents a compensate event detail that holds an optional reference to an Activity. CopyFrom
 * runs the base copy first and then takes the activity reference only when the source is a
 * CompensateEventDetail. Clone builds an empty instance and fills it through CopyFrom, so the
 * Activity itself is not cloned.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Compensate event detail 
    /// </summary>
    [Serializable] 
    public class CompensateEventDetail:EventDetail, ICopiable, ICloneable
    {
        #region Internal Variables

        private Activity activityRef;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the class
        /// </summary>
        public CompensateEventDetail()
        {
        }

        #endregion

        #region Properties

        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Compensate; }
        }

        public Activity ActivityRef
        {
            get { return activityRef; }
            set { activityRef = value; }
        }

        #endregion

        /// <summary>
        /// Implementation of ICopiable
        /// </summary>
        public override void CopyFrom(object obj)
        {
            // Base fields are copied for any source, so a source of another EventDetail type still
            // transfers the shared state and leaves activityRef unchanged.
            base.CopyFrom(obj);
            CompensateEventDetail toCopy = obj as CompensateEventDetail;

            if (toCopy != null)
            {
                activityRef = toCopy.activityRef;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Implementation of ICLoneable
        /// </summary>
        public override object Clone()
        {
            CompensateEventDetail newCompensate = new CompensateEventDetail();
            // Because Clone goes through CopyFrom, any field that CopyFrom copies also appears in
            // the clone.
            newCompensate.CopyFrom(this);

            return newCompensate;
        }

        #endregion
    }//end class

}//end namespace

using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// SignalEventDetail
    /// </summary>
    [Serializable()]
    public class SignalEventDetail : EventDetail, ICopiable, ICloneable
    {
        /// <summary>
        /// IsThrow
        /// </summary>
        private bool isThrow;
        /// <summary>
        /// Signal
        /// </summary>
        private Signal signalRef = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SignalEventDetail()
        {
        }

        /// <summary>
        /// EventDetailType
        /// </summary>
        public override EventDetailType EventDetailType
        {
            // This getter is fixed per subclass, and callers can branch on it without a type
            // check.
            get
            {
                return EventDetailType.Signal;
            }
        }

        /// <summary>
        /// Gets or sets signalRef
        /// </summary>
        [Property(false, true, "General", 1)]
        public Signal SignalRef
        {
            // Reading this property creates an empty Signal when none is set. Even a read
            // therefore changes the object, and it never returns null.
            get
            {
                if (signalRef == null)
                {
                    signalRef = new Signal();
                }

                return signalRef;
            }
            set
            {
                signalRef = value;
            }
        }

        /// <summary>
        /// Indicates if is a throw
        /// </summary>
        public bool IsThrow
        {
            get
            {
                return isThrow;
            }
            set
            {
                isThrow = value;
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="obj">Object to copy from</param>
        public override void CopyFrom(object obj)
        {
            // Base fields are copied first. When obj is not a SignalEventDetail, only those base
            // fields are copied.
            base.CopyFrom(obj);

            SignalEventDetail sed = obj as SignalEventDetail;
            if (sed != null)
            {
                // The Signal is shared by reference, not cloned, so copies point to the same
                // Signal. Copying the field directly avoids creating an empty Signal through the
                // getter.
                signalRef = sed.signalRef;
                isThrow = sed.isThrow;
            }
        }

        /// <summary>
        /// Clone interface implementation
        /// </summary>
        public override object Clone()
        {
            // Clone works through CopyFrom, so it shares signalRef in the same way.
            SignalEventDetail result = new SignalEventDetail();
            result.CopyFrom(this);
            return result;
        }
    }
}

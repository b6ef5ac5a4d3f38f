/*
 * Defines two BPMN 1.x event details: an error detail holding an error code and a cancel detail
 * holding nothing. Each reports its kind through EventDetailType. Each clones by building a new
 * instance and calling CopyFrom on it.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Event detail for error events: the error code thrown or caught.
    /// </summary>
    [Serializable]
    public class ErrorEventDetail : EventDetail, ICopiable, ICloneable
    {
        public ErrorEventDetail()
            : base()
        {
        }

        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Error; }
        }

        public string ErrorCode { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            // The as-cast accepts a detail of another type; then only the base fields are copied
            // and ErrorCode keeps its value.
            ErrorEventDetail eventDetail = obj as ErrorEventDetail;
            if (eventDetail != null)
            {
                this.ErrorCode = eventDetail.ErrorCode;
            }
        }

        public override object Clone()
        {
            ErrorEventDetail newEventDetail = new ErrorEventDetail();
            newEventDetail.CopyFrom(this);
            return newEventDetail;
        }
    }

    /// <summary>
    /// Event detail for cancel events (transaction cancellation); it carries no data.
    /// </summary>
    [Serializable]
    public class CancelEventDetail : EventDetail, ICopiable, ICloneable
    {
        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Cancel; }
        }

        /// <summary>
        /// With no fields of its own, the copy relies wholly on EventDetail.CopyFrom.
        /// </summary>
        public override object Clone()
        {
            CancelEventDetail newEventDetail = new CancelEventDetail();
            newEventDetail.CopyFrom(this);
            return newEventDetail;
        }
    }
}

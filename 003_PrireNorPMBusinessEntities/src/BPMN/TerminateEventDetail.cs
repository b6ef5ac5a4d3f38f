/*
 * Marks an event as a terminate event. Cloning creates a new instance and fills it through the
 * inherited CopyFrom.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class TerminateEventDetail : EventDetail
    {
        public TerminateEventDetail() : base()
        {
            
        }

        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Terminate; }
        }

        public override object Clone()
        {
            TerminateEventDetail terminateEventDetail = new TerminateEventDetail();
            terminateEventDetail.CopyFrom(this);
            return terminateEventDetail;
        }
    }
}

/*
 * Holds the name and direction of a BPMN 1.x link event: a throwing link passes to the catching
 * link with the same name. CopyFrom fills the two fields from another LinkEventDetail after the
 * base copy. Clone uses CopyFrom on a new instance.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Link trigger/result of an intermediate event: the link name pairs a throwing link with
    /// the catching link of the same name.
    /// </summary>
    [Serializable()]
    public class LinkEventDetail : EventDetail, ICopiable, ICloneable
    {
        private string name;
        /// <summary>
        /// True for the throwing side of the link pair, false for the catching side.
        /// </summary>
        private bool isThrow;

        public LinkEventDetail()
        {
        }

        public override EventDetailType EventDetailType
        {
            get
            {
                return EventDetailType.Link;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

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

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            LinkEventDetail eventDetail = obj as LinkEventDetail;
            if (eventDetail != null)
            {
                // The fields are copied directly, bypassing the property setters, which here only
                // assign.
                this.name = eventDetail.name;
                this.isThrow = eventDetail.isThrow;
            }
        }

        public override object Clone()
        {
            LinkEventDetail newEventDetail = new LinkEventDetail();
            newEventDetail.CopyFrom(this);
            return newEventDetail;
        }
        #endregion ICopiable Members
    }
}

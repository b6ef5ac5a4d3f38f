/*
 * An exclusive gateway subtype that reports its element type as EventBasedGateway and its
 * exclusive type as Event. It adds one flag, Instantiate, which CopyFrom and Clone carry over
 * alongside whatever the base class copies.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class EventBasedGateway : ExclusiveGateway
    {
        /// <summary>
        /// Starts false, so a freshly built gateway, and any clone of one, does not instantiate
        /// until the flag is set.
        /// </summary>
        private bool instantiate = false;
        public EventBasedGateway()
            : base()
        {

        }
        public override ElementType ElementType
        {
            get { return ElementType.EventBasedGateway; }
        }

        public override ExclusiveType ExclusiveType
        {
            get { return ExclusiveType.Event; }
        }

        public bool Instantiate
        {
            get { return instantiate; }
            set { instantiate = value; }
        }

        #region ICopiable Members

        /// <summary>
        /// Copy the current event based gateway into this gateway.
        /// </summary>
        /// <param name="obj">The EventBasedGateway to be copied.</param>
        public override void CopyFrom(object obj)
        {
            // The base copy runs first so inherited state is filled even when obj is not an
            // EventBasedGateway; the flag is then copied only when the types match.
            base.CopyFrom(obj);
            EventBasedGateway gateway = obj as EventBasedGateway;
            if (gateway != null)
            {
                this.instantiate = gateway.instantiate;
            }
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            EventBasedGateway newObject = new EventBasedGateway();
            newObject.CopyFrom(this);
            return newObject;
        }
        #endregion
    }
}

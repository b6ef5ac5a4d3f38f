/*
 * Describes a gateway whose gateway type and element type are fixed to the complex kinds, and
 * which carries incoming and outgoing condition expressions. CopyFrom runs the base copy first and
 * then gives each condition its own copy through Expression.Clone. Clone builds a new gateway and
 * fills it with CopyFrom, so the two gateways share no Expression.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class ComplexGateway : Gateway
    {
        private Expression incomingCondition;
        private Expression outgoingCondition;

        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.ComplexGateway; }
        }

        public override GatewayType GatewayType
        {
            get { return GatewayType.Complex; }
        }

        public Expression IncomingCondition
        {
            get { return this.incomingCondition; }
            set { this.incomingCondition = value; }
        }

        public Expression OutgoingCondition
        {
            get { return this.outgoingCondition; }
            set { this.outgoingCondition = value; }
        }
        #endregion

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            ComplexGateway gateway = obj as ComplexGateway;
            if (gateway != null)
            {
                // A null condition on the source is skipped, so this object keeps whatever
                // condition it already held; on a freshly built gateway that stays null.
                if (gateway.incomingCondition != null)
                { 
                    this.incomingCondition =(Expression)gateway.incomingCondition.Clone();
                }
                if (gateway.outgoingCondition != null)
                {
                    this.outgoingCondition =(Expression)gateway.outgoingCondition.Clone();
                }
            }
        }

        public override object Clone()
        {
            ComplexGateway gt = new ComplexGateway();
            gt.CopyFrom(this);

            return gt;
        }
    }
}

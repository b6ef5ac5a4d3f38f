/*
 * Represents a sequence flow connection with a condition type and an optional condition
 * expression. Copying builds on ConnectingObject.CopyFrom for points and endpoints, then adds the
 * condition data. The expression is cloned rather than shared.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class SequenceFlow : ConnectingObject
    {
        #region Constructors

        public SequenceFlow() : base()
        {

        }


        #endregion

        #region Implementes from GraphicalElement

        public override ElementType ElementType
        {
            get { return PrireNor.PM.BusinessEntities.BPMN.ElementType.SequenceFlow; }
        }

        #endregion

        #region Defined from ConnectingObject

        ConditionType conditionType;
        public ConditionType ConditionType
        {
            get { return conditionType; }
            set { this.conditionType = value; }
        }

        Expression conditionExpression;
        public Expression ConditionExpression
        {
            get { return conditionExpression; }
            set { this.conditionExpression = value; }
        }
        public override ConnectingObjectType ConnectingObjectType
        {
            get { return ConnectingObjectType.SequenceFlow; }
        }

        #endregion

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            if (obj is SequenceFlow)
            {
                SequenceFlow sequenceFlow = obj as SequenceFlow;
                // The condition expression is deep-copied through its own Clone. A null source
                // expression clears this one, so a stale expression never survives a copy. If
                // Clone returns something that is not an Expression, the as-cast leaves the field
                // null.
                this.conditionType = sequenceFlow.conditionType;
                if (sequenceFlow.conditionExpression != null)
                {
                    this.conditionExpression = sequenceFlow.conditionExpression.Clone() as Expression;
                }
                else
                {
                    this.conditionExpression = null;
                }
            }
        }

        public override object Clone()
        {
            // Clone builds a new instance and routes all copying through CopyFrom, so a field
            // added to CopyFrom is cloned too.
            SequenceFlow sequenceFlow = new SequenceFlow();
            sequenceFlow.CopyFrom(this);
            return sequenceFlow;
        }
    }
}

/*
 * Keeps an editable copy of one sequence flow's name, condition type and condition expression.
 * Edits stay on the row until GetUpdatedGate copies the type and expression back onto the flow and
 * returns it.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;


namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    internal class GateRow
    {
        private SequenceFlow gate;
        private String flow;
        private ConditionType conditionType;
        private Expression conditionExpression;

        /// <summary>
        /// A row for one outgoing flow of the gateway, with the flow's name and condition.
        /// </summary>
        public GateRow(SequenceFlow gate)
        {
            this.gate = gate;
            this.flow = gate.DisplayName;
            this.conditionType = gate.ConditionType;
            this.conditionExpression = gate.ConditionExpression;
        }

        public String Flow
        {
            get { return flow; }
            set { flow = value; }
        }
        public ConditionType ConditionType
        {
            get { return conditionType; }
            set { conditionType = value; }
        }
        public String Expression
        {
            get
            {
                // Gives text only for Expression conditions whose text is present, with its parts
                // joined by newlines; otherwise it is empty, so other condition types show no
                // leftover expression.
                return (ConditionType == ConditionType.Expression) && (conditionExpression != null && conditionExpression.Text != null) 
                    ? String.Join("\n",conditionExpression.Text)
                    : String.Empty;
            }
        }
        public Expression ConditionExpression
        {
            get { return conditionExpression; }
            set { conditionExpression = value; }
        }
        public SequenceFlow GetGate()
        {
            // Returns the flow as stored, without applying the row's edits.
            return gate;
        }
        public SequenceFlow GetUpdatedGate()
        {
            gate.ConditionType = conditionType;
            // The expression is kept only for Expression conditions; any other type clears it, so
            // the flow holds no leftover expression.
            if (conditionType == ConditionType.Expression)
            {
                gate.ConditionExpression = conditionExpression;
            }
            else
            {
                gate.ConditionExpression = null;
            }
            return gate;
        }
    }
}

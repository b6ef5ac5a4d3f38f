using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    /// Properties of a complex gateway: the editor of its activation condition.
    /// </summary>
    public class ComplexGatewayProperties : UserControl
    {
        private ExpressionProperty expressionActivationCondition;

        public ComplexGatewayProperties()
        {
            this.expressionActivationCondition = new ExpressionProperty();
            this.expressionActivationCondition.Dock = DockStyle.Fill;
            this.expressionActivationCondition.Name = "expressionActivationCondition";
            this.Controls.Add(this.expressionActivationCondition);
            this.Height = this.expressionActivationCondition.Height;
        }

        /// <summary>
        /// The gateway's activation condition as edited.
        /// </summary>
        public Expression ActivationCondition
        {
            get { return this.expressionActivationCondition.Expression; }
            set { this.expressionActivationCondition.Expression = value; }
        }
    }
}

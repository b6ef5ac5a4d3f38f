/*
 * A design-time control designer whose SelectionRules and Verbs overrides return the base
 * ControlDesigner values unchanged, so resize handles and verbs behave exactly as the default
 * designer's.
 */
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    public class WizardDesigner : ControlDesigner
    {

        public WizardDesigner()
        {

        }

        public override SelectionRules SelectionRules
        {
            get
            {
                return base.SelectionRules;
            }
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                return base.Verbs;
            }
        }
    }
}

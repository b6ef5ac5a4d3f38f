/*
 * A user control that turns a Condition into text in its name box and back, inside the designer's
 * panel with an expression editor and label.
 */
using PrireNor.PM.BusinessEntities.BPMN;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// Condition Editor User Control Class
    /// </summary>
    public partial class ConditionEditor : UserControl
    {
        public ConditionEditor()
        {
            InitializeComponent(); 
        }

        /// <summary>
        /// Gets the Condition element from UI.
        /// </summary>
        public Condition Value
        {
            get
            {
                // Each read builds a new Condition from the current name text.
                Condition value = new Condition();

                value.Name = uteName.Text;
                Expression expression = new Expression();

                return value;
            }
            set
            {
                // Assigning null leaves the name box's text unchanged rather than clearing it.
                if (value != null)
                {
                    uteName.Text = value.Name;
                }
            }
        }
    }
}

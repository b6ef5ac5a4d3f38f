/*
 * A Windows Forms control that edits an Expression's text lines in one multi-line text box.
 * setExpression joins the lines with newline characters to fill the box. getExpression splits the
 * box's text back on newlines and writes the pieces into the Expression it is given, or into a new
 * one when given null.
 */
namespace PrireNor.PM.UI.Controls.Property
{
    using PrireNor.PM.BusinessEntities.BPMN20;
    
    public class ExpressionEditor : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.LabelX ulExpression;
        private DevComponents.DotNetBar.Controls.TextBoxX uteBody;
        private DevComponents.DotNetBar.PanelEx panelEx;
        [System.NonSerialized] private Expression _expression;
        [System.NonSerialized] private char[] _delimiterChars = { '\n' };

        public ExpressionEditor()
        {
            this.InitializeComponent();
        }

        public Expression getExpression(Expression obj)
        {
            if (obj == null)
            {
                obj = new Expression();
            }
            
            // Splitting on newline mirrors the join in setExpression. An empty box gives a
            // one-element array holding an empty string, not an empty array.
            obj.Text = this.uteBody.Text.Split(this._delimiterChars);

            return obj;
        }

        public void setExpression(Expression value)
        {
            this._expression = value;

            // A null value is stored, but the text box keeps whatever it showed before.
            if (value != null)
            {
                // If the Text array is null, the box is cleared.
                string str = System.String.Empty;
                if (value.Text != null)
                {
                    str = string.Join("\n", value.Text);
                }

                this.uteBody.Text = str;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpressionEditor));
            this.uteBody = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulExpression = new DevComponents.DotNetBar.LabelX();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // uteBody
            // 
            this.uteBody.AcceptsReturn = true;
            resources.ApplyResources(this.uteBody, "uteBody");
            this.uteBody.Border.Class = "TextBoxBorder";
            this.uteBody.Name = "uteBody";
            // 
            // ulExpression
            // 
            resources.ApplyResources(this.ulExpression, "ulExpression");
            this.ulExpression.Name = "ulExpression";
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.uteBody);
            this.panelEx.Controls.Add(this.ulExpression);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ExpressionEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ExpressionEditor";
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Hosts one UltraFormattedTextEditor that fills the user control, and exposes its value, an
 * optional tooltip and Tab handling. The constructor must run InitializeComponent before it
 * assigns the creation filter, because the editor field is null until then. Tab is handled in two
 * steps: PreviewKeyDown first marks it as an input key, and only then does KeyPress receive '\t'
 * and insert a non-breaking space entity.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using PrireNor.PM.UI.Controls.CustomProperties;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Summary description for FormattedTextAreaEditor.
    /// </summary>
    public class FormattedTextAreaEditor : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The only child control, created in InitializeComponent; every property, method and
        /// handler below works on it.
        /// </summary>
        private UltraFormattedTextEditor ufteField;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container is disposed only when disposing is true, and only if it is
            // non-null; the base call runs in both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ufteField = new UltraFormattedTextEditor();
            this.SuspendLayout();
            // ufteField
            this.ufteField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ufteField.Location = new System.Drawing.Point(2, 2);
            this.ufteField.Name = "ufteField";
            this.ufteField.Size = new System.Drawing.Size(646, 86);
            this.ufteField.TabIndex = 0;
            this.ufteField.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ufteField.Value = "";
            this.ufteField.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ufteField_PreviewKeyDown);
            this.ufteField.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ufteField_KeyPress);
            // FormattedTextAreaEditor
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ufteField);
            this.MinimumSize = new System.Drawing.Size(335, 35);
            this.Name = "FormattedTextAreaEditor";
            this.Size = new System.Drawing.Size(650, 90);
            this.ResumeLayout(false);

        }
        #endregion
        #region Constructors

        public FormattedTextAreaEditor()
        {
            // This call creates ufteField, so it must run before any line that touches the editor.
            InitializeComponent();            
            
            //Set ufte props
            this.ufteField.CreationFilter = new CreatorFilter(); 
        }
        #endregion
        #region Propeties

        /// <summary>
        /// Reads and writes go straight to the inner editor with no conversion; after designer
        /// setup the value starts as an empty string.
        /// </summary>
        public object Value
        {
            get
            {
                return this.ufteField.Value;
            }
            set
            {
                this.ufteField.Value = value;
            }
        }
        #endregion
        #region Methods

        public void SetToolTip(string message)
        {
            // Null and empty messages create nothing, and this call leaves any tooltip set earlier
            // on the editor unchanged.
            if(message != string.Empty && message != null)
            {
                ControlTooltip controlTip = new ControlTooltip();
                controlTip.Text = message;
                controlTip.Control = this.ufteField;
            }
        }
        #endregion
        #region Events
        private void ufteField_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // WinForms normally treats Tab as a navigation key and moves focus, so without this
            // KeyPress would never see '\t'.
            if(e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }

        private void ufteField_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Each Tab adds one "&nbsp;" entity at the caret, so the formatted value keeps a
            // visible space where a tab character would otherwise be.
            if (e.KeyChar == '\t')
            {
                ufteField.EditInfo.InsertValue("&nbsp;");
            }
        }
        #endregion
    }
}

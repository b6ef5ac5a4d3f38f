using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Class to creare control template
    /// </summary>
    public class ControlDialog : Office2007Form
    {
        #region  Private Attributtes

        /// <summary>
        /// The hosted control is never disposed by this form; Dispose releases only the designer
        /// container.
        /// </summary>
        private Control control;
        private bool clickButtonAuxiliary;
        private DevComponents.DotNetBar.PanelEx panMain;
        private DevComponents.DotNetBar.PanelEx panButtons;
        private DevComponents.DotNetBar.ButtonX btnAccept;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnAuxiliary;
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlDialog"/> class.
        /// </summary>
        public ControlDialog()
            : base()
        {
            InitializeComponent();

            // These styles buffer painting and repaint the whole form on resize, so a resized
            // dialog and the control docked inside it redraw without flicker.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.DoubleBuffered = true;
        }

        #region Public Methods

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>The control.</value>
        public Control Control
        {
            get
            {
                return control;
            }
            set
            {
                control = value;
                // The previous control is detached even when the new value is null, which leaves
                // the panel empty.
                this.panMain.Controls.Clear();
                if (control != null)
                {
                    // The dialog is sized from the control before docking. For example, a 400 x
                    // 300 control gives a 406 x 393 form.
                    this.Size = new Size(control.Width + 6, control.Height + 93);
                    control.Dock = DockStyle.Fill;
                    this.panMain.Controls.Add(control);
                }
            }
        }

        /// <summary>
        /// Texto para el boton aceptar
        /// </summary>
        public string TextAcceptButton
        {
            set
            {
                this.btnAccept.Text = value;
            }
        }

        /// <summary>
        /// Muestra solo el boton de ok
        /// </summary>
        public void OneButton()
        {
            this.btnCancel.Visible = false;
            // The accept button moves into the cancel button's place, so the single button sits
            // where Cancel was.
            this.btnAccept.Location = this.btnCancel.Location;
            this.btnAccept.Text = "Ok";
        }

        /// <summary>
        /// Cambia a forma de ventana no modal es decir sin botones, Minuzado y cerraro etc
        /// </summary>
        public void ChangeWindow()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // With the button panel hidden, no close can come from the accept button. OnClosing
            // then consults CanCancel, not Validate, unless DialogResult is set to OK elsewhere.
            this.panButtons.Visible = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Both Accept and the auxiliary button close with DialogResult.OK, so this flag is how
        /// callers tell them apart. It is cleared when a close with OK is cancelled.
        /// </summary>
        public bool ClickButtonAuxiliary
        {
            get
            {
                return clickButtonAuxiliary;
            }
        }

        public void ShowButtons(bool value)
        {
            // Passing true does nothing, and hidden buttons are not shown again here.
            if (!value)
            {
                this.panButtons.Visible = value;
                // The height shrinks by twice the panel height minus 10. A 40-pixel panel shrinks
                // the form by 70.
                this.panMain.Size = new System.Drawing.Size(this.Width, this.Height - ((this.panButtons.Height * 2) - 10));
                this.Size = new System.Drawing.Size(this.Width, this.Height - ((this.panButtons.Height * 2) - 10));
                this.Refresh();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Fires when the form is about to close to validate the data
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing subscribers run first. When a validable control is hosted, e.Cancel is
            // overwritten below, so their choice does not stand.
            base.OnClosing(e);

            // Controls that do not implement IValidable close without any check.
            var validableControl = control as IValidable;

            //When the form do the Dialog Result.OK
            if (this.DialogResult == DialogResult.OK)
            {
                //Cancel when Validate returns false
                if (validableControl != null)
                    e.Cancel = !validableControl.Validate();
                if (e.Cancel)
                    this.clickButtonAuxiliary = false;
            }
            else
            {
                //Let the contained control to examine the changes
                if (validableControl != null)
                    e.Cancel = !validableControl.CanCancel();
            }          

        }
        #endregion

        /// <summary>
        /// Show auxiliary button
        /// </summary>
        public void ShowAuxiliaryButton(string text)
        {
            this.btnAuxiliary.Visible = true;
            this.btnAuxiliary.Text = text;
        }

        private void btnAuxiliary_Click(object sender, EventArgs e)
        {
            // Closing still goes through Validate. If it fails, the form stays open, the flag is
            // cleared, and the auxiliary AcceptButton stays set.
            this.AcceptButton = this.btnAuxiliary;
            this.clickButtonAuxiliary = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #region  Generated Controls Code

        /// <summary>
        /// Accept and Cancel carry OK and Cancel results, which OnClosing uses to choose the check.
        /// Cancel skips focus validation.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlDialog));
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.panButtons = new DevComponents.DotNetBar.PanelEx();
            this.btnAuxiliary = new DevComponents.DotNetBar.ButtonX();
            this.btnAccept = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.panButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.Name = "panMain";
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // panButtons
            // 
            this.panButtons.CanvasColor = System.Drawing.SystemColors.Control;
            this.panButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panButtons.Controls.Add(this.btnAuxiliary);
            this.panButtons.Controls.Add(this.btnAccept);
            this.panButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panButtons, "panButtons");
            this.panButtons.Name = "panButtons";
            this.panButtons.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panButtons.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panButtons.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panButtons.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panButtons.Style.GradientAngle = 90;
            // 
            // btnAuxiliary
            // 
            this.btnAuxiliary.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnAuxiliary, "btnAuxiliary");
            this.btnAuxiliary.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAuxiliary.Name = "btnAuxiliary";
            this.btnAuxiliary.Click += new System.EventHandler(this.btnAuxiliary_Click);
            // 
            // btnAccept
            // 
            this.btnAccept.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAccept.Name = "btnAccept";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // ControlDialog
            // 
            this.AcceptButton = this.btnAccept;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panButtons);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "ControlDialog";
            this.panButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

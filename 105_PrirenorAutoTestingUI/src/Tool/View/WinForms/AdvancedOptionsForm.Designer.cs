namespace Prirenor.AutoTesting.UI.Tool.View.WinForms
{
    using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
    using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
    using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;

    using Prirenor.Injection.MapFactory;

    public class AdvancedOptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        public Controls.AdvancedOptionsView View { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedOptionsForm"/> class.
        /// </summary>
        public AdvancedOptionsForm(IAdvancedOptionsViewFactory advancedOptionsViewFactory)
        {
            this.InitializeComponent();
            View = (AdvancedOptionsView) ((MapObjectProvider<ApplicationType, IAdvancedOptionsView>) advancedOptionsViewFactory).GetInstance(ApplicationType.Windows);
            AdvancedOptionsPanel.Controls.Add(View);
        }

        /// <summary>
        /// Handles the Click event of the BtnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void BtnCloseClick(object sender, System.EventArgs e)
        {
           View.NotifyChanged();
           this.Hide();
        }

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.AdvancedOptionsPanel = new System.Windows.Forms.Panel();
            this.BtnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AdvancedOptionsPanel
            // 
            this.AdvancedOptionsPanel.Location = new System.Drawing.Point(4, 8);
            this.AdvancedOptionsPanel.Name = "AdvancedOptionsPanel";
            this.AdvancedOptionsPanel.Size = new System.Drawing.Size(349, 266);
            this.AdvancedOptionsPanel.TabIndex = 0;
            // 
            // BtnClose
            // 
            this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnClose.Location = new System.Drawing.Point(141, 291);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new System.Drawing.Size(75, 23);
            this.BtnClose.TabIndex = 1;
            this.BtnClose.Text = "Close";
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // AdvancedOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnClose;
            this.ClientSize = new System.Drawing.Size(356, 321);
            this.ControlBox = false;
            this.Controls.Add(this.BtnClose);
            this.Controls.Add(this.AdvancedOptionsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AdvancedOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Options";
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel AdvancedOptionsPanel;
        private System.Windows.Forms.Button BtnClose;
    }
}

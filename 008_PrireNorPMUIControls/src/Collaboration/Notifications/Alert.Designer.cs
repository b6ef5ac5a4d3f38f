namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    partial class Alert
    {
        private DevComponents.DotNetBar.LabelX lblDescription;
        private System.Windows.Forms.PictureBox pbAlert;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblDescription = new DevComponents.DotNetBar.LabelX();
            this.pbAlert = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbAlert)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.BackgroundStyle.Class = "";
            this.lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblDescription.Location = new System.Drawing.Point(45, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(223, 32);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDescription.WordWrap = true;
            this.lblDescription.Click += new System.EventHandler(this.OnLabelClicked);
            // 
            // pbAlert
            // 
            this.pbAlert.BackColor = System.Drawing.Color.Transparent;
            this.pbAlert.Location = new System.Drawing.Point(7, 7);
            this.pbAlert.MaximumSize = new System.Drawing.Size(32, 32);
            this.pbAlert.Name = "pbAlert";
            this.pbAlert.Size = new System.Drawing.Size(32, 32);
            this.pbAlert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbAlert.TabIndex = 0;
            this.pbAlert.TabStop = false;
            // 
            // Alert
            // 
            this.AutoCloseTimeOut = 9;
            this.BackColor2 = System.Drawing.Color.FromArgb(216, 228, 242);
            this.BorderColor = System.Drawing.Color.FromArgb(132, 157, 189);
            this.ClientSize = new System.Drawing.Size(290, 49);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pbAlert);
            this.ForeColor = System.Drawing.Color.FromArgb(31, 57, 120);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "Alert";
            this.Style = DevComponents.DotNetBar.eBallonStyle.Office2007Alert;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pbAlert)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    using DevComponents.DotNetBar;
    partial class OtherProperties
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.lblList = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnChange.Location = new System.Drawing.Point(205, 0);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(25, 21);
            this.btnChange.TabIndex = 3;
            this.btnChange.Text = "...";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // lblList
            // 
            this.lblList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.lblList.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.lblList.BackgroundStyle.BorderBottomColor = System.Drawing.Color.LightGray;
            this.lblList.BackgroundStyle.BorderBottomColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonItemText;
            this.lblList.BackgroundStyle.BorderBottomWidth = 1;
            this.lblList.BackgroundStyle.BorderColor = System.Drawing.Color.LightGray;
            this.lblList.BackgroundStyle.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonItemText;
            this.lblList.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.lblList.BackgroundStyle.BorderLeftWidth = 1;
            this.lblList.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.lblList.BackgroundStyle.BorderRightColor = System.Drawing.Color.LightGray;
            this.lblList.BackgroundStyle.BorderRightColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonItemText;
            this.lblList.BackgroundStyle.BorderRightWidth = 1;
            this.lblList.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.lblList.BackgroundStyle.BorderTopColor = System.Drawing.Color.LightGray;
            this.lblList.BackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonItemText;
            this.lblList.BackgroundStyle.BorderTopWidth = 1;
            this.lblList.BackgroundStyle.Class = "";
            this.lblList.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblList.ForeColor = System.Drawing.Color.Black;
            this.lblList.Location = new System.Drawing.Point(0, 0);
            this.lblList.Name = "lblList";
            this.lblList.Size = new System.Drawing.Size(204, 21);
            this.lblList.TabIndex = 4;
            // 
            // OtherProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblList);
            this.Controls.Add(this.btnChange);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OtherProperties";
            this.Size = new System.Drawing.Size(230, 21);
            this.ResumeLayout(false);

        }
        #endregion

        private ButtonX btnChange;
        private DevComponents.DotNetBar.LabelX lblList;
    }
}

namespace PrireNor.PM.UI.Controls.Common
{
    partial class ThumbnailControl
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
            this.panContent = new DevComponents.DotNetBar.PanelEx();
            this.cbCkeck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labCaption = new DevComponents.DotNetBar.LabelX();
            this.pbThumbnail = new System.Windows.Forms.PictureBox();
            this.superTooltip = new DevComponents.DotNetBar.SuperTooltip();
            this.panContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // panContent
            // 
            this.panContent.CanvasColor = System.Drawing.SystemColors.Control;
            this.panContent.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panContent.Controls.Add(this.cbCkeck);
            this.panContent.Controls.Add(this.labCaption);
            this.panContent.Controls.Add(this.pbThumbnail);
            this.panContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panContent.Location = new System.Drawing.Point(0, 0);
            this.panContent.Name = "panContent";
            this.panContent.Size = new System.Drawing.Size(226, 170);
            this.panContent.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panContent.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panContent.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panContent.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panContent.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.panContent.Style.CornerDiameter = 4;
            this.panContent.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panContent.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panContent.Style.GradientAngle = 90;
            this.panContent.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
            this.panContent.StyleMouseDown.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.panContent.StyleMouseDown.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.panContent.StyleMouseDown.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBorder;
            this.panContent.StyleMouseDown.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedText;
            this.panContent.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
            this.panContent.StyleMouseOver.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemHotBackground;
            this.panContent.StyleMouseOver.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemHotBackground2;
            this.panContent.StyleMouseOver.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemHotBorder;
            this.panContent.StyleMouseOver.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemHotText;
            this.panContent.TabIndex = 0;
            this.panContent.MouseLeave += new System.EventHandler(this.OnControlMouseLeave);
            this.panContent.Click += new System.EventHandler(this.OnControlClick);
            this.panContent.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
            this.panContent.MouseHover += new System.EventHandler(this.OnControlMouseHover);
            this.panContent.MouseEnter += new System.EventHandler(this.OnControlMouseEnter);
            // 
            // cbCkeck
            // 
            this.cbCkeck.BackgroundStyle.Class = "";
            this.cbCkeck.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbCkeck.Location = new System.Drawing.Point(4, 4);
            this.cbCkeck.Name = "cbCkeck";
            this.cbCkeck.Size = new System.Drawing.Size(17, 17);
            this.cbCkeck.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cbCkeck.TabIndex = 3;
            this.cbCkeck.Visible = false;
            this.cbCkeck.CheckedChangedEx += new DevComponents.DotNetBar.Controls.CheckBoxXChangeEventHandler(this.OnCheckBoxCheckedChangedEx);
            this.cbCkeck.MouseLeave += new System.EventHandler(this.OnControlMouseLeave);
            this.cbCkeck.MouseEnter += new System.EventHandler(this.OnControlMouseEnter);
            // 
            // labCaption
            // 
            this.labCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labCaption.BackgroundStyle.Class = "";
            this.labCaption.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labCaption.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labCaption.Location = new System.Drawing.Point(5, 150);
            this.labCaption.Name = "labCaption";
            this.labCaption.Size = new System.Drawing.Size(216, 20);
            this.labCaption.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.labCaption.TabIndex = 2;
            this.labCaption.TextAlignment = System.Drawing.StringAlignment.Center;
            this.labCaption.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labCaption.MouseLeave += new System.EventHandler(this.OnControlMouseLeave);
            this.labCaption.Click += new System.EventHandler(this.OnControlClick);
            this.labCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
            this.labCaption.MouseHover += new System.EventHandler(this.OnControlMouseHover);
            this.labCaption.MouseEnter += new System.EventHandler(this.OnControlMouseEnter);
            // 
            // pbThumbnail
            // 
            this.pbThumbnail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbThumbnail.Location = new System.Drawing.Point(5, 5);
            this.pbThumbnail.Name = "pbThumbnail";
            this.pbThumbnail.Size = new System.Drawing.Size(216, 140);
            this.pbThumbnail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbThumbnail.TabIndex = 0;
            this.pbThumbnail.TabStop = false;
            this.pbThumbnail.MouseLeave += new System.EventHandler(this.OnControlMouseLeave);
            this.pbThumbnail.Click += new System.EventHandler(this.OnControlClick);
            this.pbThumbnail.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
            this.pbThumbnail.MouseHover += new System.EventHandler(this.OnControlMouseHover);
            this.pbThumbnail.MouseEnter += new System.EventHandler(this.OnControlMouseEnter);
            // 
            // superTooltip
            // 
            this.superTooltip.LicenseKey = "YOUR-LICENSE-KEY";
            // 
            // ThumbnailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panContent);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ThumbnailControl";
            this.Size = new System.Drawing.Size(226, 170);
            this.panContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbThumbnail)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panContent;
        private System.Windows.Forms.PictureBox pbThumbnail;
        private DevComponents.DotNetBar.LabelX labCaption;
        private DevComponents.DotNetBar.SuperTooltip superTooltip;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbCkeck;
    }
}

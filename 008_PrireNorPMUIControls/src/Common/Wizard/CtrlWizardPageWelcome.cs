/*
 * A wizard welcome page that reuses the base page's contents panel and tab pages, resizing them to
 * 580 by 433 and restyling them with rounded, semi-transparent white panels. It adds one check box
 * that starts hidden at the bottom-left of the contents panel.
 */
#region

using System.ComponentModel;
using System.Drawing;
using DevComponents.DotNetBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

#endregion

namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Summary description for CtrlWizardPageWelcome.
    /// </summary>
    public class CtrlWizardPageWelcome : CtrlWizardPage
    {
        #region Windows Form Designer


        public CtrlWizardPageWelcome()
        {
            InitializeComponent();


        }
        #endregion

        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) if (components != null) components.Dispose();
            base.Dispose(disposing);
        }


        #endregion Designer
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Anchored bottom-left so it keeps its place above the page's lower edge when the page is
        /// resized; Visible is false after InitializeComponent.
        /// </summary>
        private UltraCheckEditor ultraCheckEditor1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ultraCheckEditor1 = new UltraCheckEditor();
            pnlPageContents.SuspendLayout();
            tpPageContents.SuspendLayout();
            tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ErrorProviderInfo)).BeginInit();
            SuspendLayout();
            //
            // pnlPageContents
            //
            pnlPageContents.Controls.Add(this.ultraCheckEditor1);
            pnlPageContents.Size = new Size(580, 433);
            pnlPageContents.Style.BackColor = Color.FromArgb(150, 255, 255, 255);
            pnlPageContents.Style.BackColor2 = Color.FromArgb(150, 255, 255, 255);
            pnlPageContents.Style.BackColorGradientAngle = 90;
            pnlPageContents.Style.BorderBottomWidth = 1;
            pnlPageContents.Style.BorderLeftWidth = 1;
            pnlPageContents.Style.BorderRightWidth = 1;
            pnlPageContents.Style.BorderTopWidth = 1;
            pnlPageContents.Style.CornerDiameter = 4;
            pnlPageContents.Style.CornerType = eCornerType.Rounded;
            pnlPageContents.Style.TextAlignment = eStyleTextAlignment.Center;
            pnlPageContents.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            pnlPageContents.Style.TextLineAlignment = eStyleTextAlignment.Near;
            // 
            // tpPageContents
            // 
            tpPageContents.Size = new Size(580, 433);
            // 
            // tpMoreInfo
            // 
            tpMoreInfo.Size = new Size(580, 433);
            // 
            // pnlMoreInfo
            // 
            pnlMoreInfo.Size = new Size(580, 433);
            pnlMoreInfo.Style.Alignment = StringAlignment.Center;
            pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            pnlMoreInfo.Style.BackColor1.Color = Color.Transparent;
            pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            pnlMoreInfo.Style.BackColor2.Color = Color.Transparent;
            pnlMoreInfo.Style.BackgroundImagePosition = eBackgroundImagePosition.Tile;
            pnlMoreInfo.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            pnlMoreInfo.Style.CornerType = eCornerType.Rounded;
            pnlMoreInfo.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            pnlMoreInfo.Style.GradientAngle = 90;
            //
            // ultraCheckEditor1
            //
            this.ultraCheckEditor1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.ultraCheckEditor1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ultraCheckEditor1.GlyphStyle = GlyphStyle.Rounded;
            this.ultraCheckEditor1.Location = new Point(14, 375);
            this.ultraCheckEditor1.Name = "ultraCheckEditor1";
            this.ultraCheckEditor1.Size = new Size(299, 23);
            this.ultraCheckEditor1.TabIndex = 25;
            this.ultraCheckEditor1.Text = "Don\'t show me this message again";
            this.ultraCheckEditor1.Visible = false;
            // 
            // CtrlWizardPageWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtrlWizardPageWelcome";
            this.Padding = new System.Windows.Forms.Padding(12);
            this.Size = new System.Drawing.Size(604, 492);
            pnlPageContents.ResumeLayout(false);
            tpPageContents.ResumeLayout(false);
            tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(ErrorProviderInfo)).EndInit();
            ResumeLayout(false);

        }
    }
}

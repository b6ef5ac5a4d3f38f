/*
 * A borderless 48 by 48 window that stays on top, has no control box, taskbar entry or visible
 * icon, and shows only a spinning progress indicator. Its StartPosition is Manual, so the code
 * that shows it must set Location itself. The constructor only runs the designer setup.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.Common
{
    public class CircularProgressBar : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CircularProgressBar"/> class.
        /// </summary>
        public CircularProgressBar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CircularProgressBar));
            this.spinningProgress1 = new CircularProgress.SpinningProgress.SpinningProgress();
            this.SuspendLayout();
            // 
            // spinningProgress1
            // 
            this.spinningProgress1.AutoIncrementFrequency = 100;
            this.spinningProgress1.BehindTransistionSegmentIsActive = false;
            this.spinningProgress1.Location = new System.Drawing.Point(0, 0);
            this.spinningProgress1.Name = "spinningProgress1";
            this.spinningProgress1.Size = new System.Drawing.Size(48, 48);
            this.spinningProgress1.TabIndex = 0;
            this.spinningProgress1.TransistionSegment = 4;
            // 
            // CircularProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(48, 48);
            this.ControlBox = false;
            this.Controls.Add(this.spinningProgress1);
            this.ForeColor = System.Drawing.SystemColors.Window;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CircularProgressBar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CircularProgressBar";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.White;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Fills the whole client area, 48 by 48 at the origin, and advances on its own every 100
        /// (AutoIncrementFrequency).
        /// </summary>
        private CircularProgress.SpinningProgress.SpinningProgress spinningProgress1;
        private IContainer components;
    }
}

namespace PrireNor.PM.UI.Controls.Simulation
{
    partial class DurationParametersControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            this.mtbDuration = new DevComponents.DotNetBar.Controls.MaskedTextBoxAdv();
            this.lblDurationFormat = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mtbDuration
            // 
            // 
            // 
            // 
            this.mtbDuration.BackgroundStyle.BorderColor = System.Drawing.Color.Transparent;
            this.mtbDuration.BackgroundStyle.Class = "TextBoxBorder";
            this.mtbDuration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mtbDuration.Culture = new System.Globalization.CultureInfo("");
            this.mtbDuration.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludeLiterals;
            this.mtbDuration.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mtbDuration.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Default;
            this.mtbDuration.Location = new System.Drawing.Point(3, 3);
            this.mtbDuration.Mask = "000,00:00:00";
            this.mtbDuration.Name = "mtbDuration";
            this.mtbDuration.Size = new System.Drawing.Size(102, 20);
            this.mtbDuration.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mtbDuration.TabIndex = 0;
            this.mtbDuration.Text = "";
            this.mtbDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.mtbDuration.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludeLiterals;
            // 
            // lblDurationFormat
            // 
            this.lblDurationFormat.AutoSize = true;
            this.lblDurationFormat.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDurationFormat.ForeColor = System.Drawing.Color.DimGray;
            this.lblDurationFormat.Location = new System.Drawing.Point(111, 3);
            this.lblDurationFormat.Name = "lblDurationFormat";
            this.lblDurationFormat.Size = new System.Drawing.Size(85, 13);
            this.lblDurationFormat.TabIndex = 1;
            this.lblDurationFormat.Text = "(ddd,hh:mm:ss)";
            // 
            // DurationParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblDurationFormat);
            this.Controls.Add(this.mtbDuration);
            this.Name = "DurationParametersControl";
            this.Size = new System.Drawing.Size(199, 25);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.Controls.MaskedTextBoxAdv mtbDuration;
        private System.Windows.Forms.Label lblDurationFormat;


    }
}

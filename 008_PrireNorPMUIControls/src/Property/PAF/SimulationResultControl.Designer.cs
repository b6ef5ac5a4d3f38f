namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class SimulationResultControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.rtbSimulationResult = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // rtbSimulationResult
            // 
            this.rtbSimulationResult.BackColor = System.Drawing.Color.White;
            this.rtbSimulationResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbSimulationResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbSimulationResult.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbSimulationResult.ForeColor = System.Drawing.Color.Black;
            this.rtbSimulationResult.HideSelection = false;
            this.rtbSimulationResult.Location = new System.Drawing.Point(0, 0);
            this.rtbSimulationResult.Name = "rtbSimulationResult";
            this.rtbSimulationResult.ReadOnly = true;
            this.rtbSimulationResult.Size = new System.Drawing.Size(650, 400);
            this.rtbSimulationResult.TabIndex = 0;
            this.rtbSimulationResult.Text = "";
            // 
            // SimulationResultControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rtbSimulationResult);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SimulationResultControl";
            this.Size = new System.Drawing.Size(650, 400);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RichTextBox rtbSimulationResult;
    }
}

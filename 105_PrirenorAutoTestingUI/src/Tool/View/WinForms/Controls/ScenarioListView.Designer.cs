namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    partial class ScenarioListView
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.ScenarioListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // ScenarioListBox
            // 
            this.ScenarioListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ScenarioListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScenarioListBox.FormattingEnabled = true;
            this.ScenarioListBox.Location = new System.Drawing.Point(0, 0);
            this.ScenarioListBox.Name = "ScenarioListBox";
            this.ScenarioListBox.Size = new System.Drawing.Size(200, 300);
            this.ScenarioListBox.TabIndex = 0;
            this.ScenarioListBox.SelectedIndexChanged += new System.EventHandler(this.ScenarioChanged);
            // 
            // ScenarioListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ScenarioListBox);
            this.Name = "ScenarioListView";
            this.Size = new System.Drawing.Size(200, 300);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox ScenarioListBox;
    }
}

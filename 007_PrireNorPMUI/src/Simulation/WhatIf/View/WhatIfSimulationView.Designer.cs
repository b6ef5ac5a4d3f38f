namespace PrireNor.PM.UI.Simulation.WhatIf.View
{
    partial class WhatIfSimulationView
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
            if(disposing && (components != null))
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
            this.MainPanel = new DevComponents.DotNetBar.PanelEx();
            this.simulationProgressBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.progressLabel = new DevComponents.DotNetBar.LabelX();
            this.scenarioLabel = new DevComponents.DotNetBar.LabelX();
            this.ButtonsPanel = new DevComponents.DotNetBar.PanelEx();
            this._btnCancelStop = new DevComponents.DotNetBar.ButtonX();
            this.MainPanel.SuspendLayout();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.MainPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.MainPanel.Controls.Add(this.simulationProgressBar);
            this.MainPanel.Controls.Add(this.progressLabel);
            this.MainPanel.Controls.Add(this.scenarioLabel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(361, 98);
            this.MainPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.MainPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.MainPanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.MainPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.MainPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.MainPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.MainPanel.Style.GradientAngle = 90;
            this.MainPanel.TabIndex = 0;
            // 
            // simulationProgressBar
            // 
            this.simulationProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.simulationProgressBar.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.simulationProgressBar.Location = new System.Drawing.Point(7, 36);
            this.simulationProgressBar.Name = "simulationProgressBar";
            this.simulationProgressBar.Size = new System.Drawing.Size(347, 23);
            this.simulationProgressBar.TabIndex = 4;
            this.simulationProgressBar.Text = "progressBarX1";
            // 
            // progressLabel
            // 
            this.progressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.progressLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressLabel.Location = new System.Drawing.Point(11, 65);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(343, 23);
            this.progressLabel.TabIndex = 2;
            this.progressLabel.Text = "0%";
            // 
            // scenarioLabel
            // 
            this.scenarioLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.scenarioLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.scenarioLabel.Location = new System.Drawing.Point(11, 7);
            this.scenarioLabel.Name = "scenarioLabel";
            this.scenarioLabel.Size = new System.Drawing.Size(343, 23);
            this.scenarioLabel.TabIndex = 1;
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.ButtonsPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ButtonsPanel.Controls.Add(this._btnCancelStop);
            this.ButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonsPanel.Location = new System.Drawing.Point(0, 98);
            this.ButtonsPanel.Name = "ButtonsPanel";
            this.ButtonsPanel.Size = new System.Drawing.Size(361, 34);
            this.ButtonsPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.ButtonsPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.ButtonsPanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.ButtonsPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.ButtonsPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.ButtonsPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.ButtonsPanel.Style.GradientAngle = 90;
            this.ButtonsPanel.TabIndex = 0;
            // 
            // _btnCancelStop
            // 
            this._btnCancelStop.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnCancelStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancelStop.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnCancelStop.Location = new System.Drawing.Point(279, 6);
            this._btnCancelStop.Name = "_btnCancelStop";
            this._btnCancelStop.Size = new System.Drawing.Size(75, 23);
            this._btnCancelStop.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnCancelStop.TabIndex = 1;
            this._btnCancelStop.Text = "Cancel";
            this._btnCancelStop.Click += new System.EventHandler(this.BtnCancelStop_Click);
            // 
            // WhatIfSimulationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.ButtonsPanel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "WhatIfSimulationView";
            this.Size = new System.Drawing.Size(361, 132);
            this.MainPanel.ResumeLayout(false);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx MainPanel;
        private DevComponents.DotNetBar.PanelEx ButtonsPanel;
        private DevComponents.DotNetBar.ButtonX _btnCancelStop;
        private DevComponents.DotNetBar.LabelX progressLabel;
        private DevComponents.DotNetBar.LabelX scenarioLabel;
        private DevComponents.DotNetBar.Controls.ProgressBarX simulationProgressBar;
    }
}

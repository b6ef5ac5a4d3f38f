namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    partial class SummaryView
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
            this.lblWebServerContent = new System.Windows.Forms.Label();
            this.lblWebServer = new System.Windows.Forms.Label();
            this.lblScenarioName = new System.Windows.Forms.Label();
            this.txtScenarioName = new System.Windows.Forms.TextBox();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.lblScenarioVersion = new System.Windows.Forms.Label();
            this.lblRequestCount = new System.Windows.Forms.Label();
            this.lblrequestCountContent = new System.Windows.Forms.Label();
            this.lblVersionContent = new System.Windows.Forms.Label();
            this.lblDatabaseContent = new System.Windows.Forms.Label();
            this.lblScenarioTypeContent = new System.Windows.Forms.Label();
            this.lblScenarioType = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblWebServerContent
            // 
            this.lblWebServerContent.AutoSize = true;
            this.lblWebServerContent.Location = new System.Drawing.Point(104, 14);
            this.lblWebServerContent.Name = "lblWebServerContent";
            this.lblWebServerContent.Size = new System.Drawing.Size(67, 13);
            this.lblWebServerContent.TabIndex = 1;
            this.lblWebServerContent.Text = "[WebServer]";
            // 
            // lblWebServer
            // 
            this.lblWebServer.AutoSize = true;
            this.lblWebServer.Location = new System.Drawing.Point(34, 14);
            this.lblWebServer.Name = "lblWebServer";
            this.lblWebServer.Size = new System.Drawing.Size(64, 13);
            this.lblWebServer.TabIndex = 0;
            this.lblWebServer.Text = "Web Server";
            // 
            // lblScenarioName
            // 
            this.lblScenarioName.AutoSize = true;
            this.lblScenarioName.Location = new System.Drawing.Point(18, 54);
            this.lblScenarioName.Name = "lblScenarioName";
            this.lblScenarioName.Size = new System.Drawing.Size(80, 13);
            this.lblScenarioName.TabIndex = 4;
            this.lblScenarioName.Text = "Scenario Name";
            // 
            // txtScenarioName
            // 
            this.txtScenarioName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtScenarioName.Location = new System.Drawing.Point(104, 54);
            this.txtScenarioName.Name = "txtScenarioName";
            this.txtScenarioName.ReadOnly = true;
            this.txtScenarioName.Size = new System.Drawing.Size(194, 13);
            this.txtScenarioName.TabIndex = 5;
            this.txtScenarioName.TabStop = false;
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(45, 34);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(53, 13);
            this.lblDatabase.TabIndex = 2;
            this.lblDatabase.Text = "Database";
            // 
            // lblScenarioVersion
            // 
            this.lblScenarioVersion.AutoSize = true;
            this.lblScenarioVersion.Location = new System.Drawing.Point(11, 74);
            this.lblScenarioVersion.Name = "lblScenarioVersion";
            this.lblScenarioVersion.Size = new System.Drawing.Size(87, 13);
            this.lblScenarioVersion.TabIndex = 5;
            this.lblScenarioVersion.Text = "Scenario Version";
            // 
            // lblRequestCount
            // 
            this.lblRequestCount.AutoSize = true;
            this.lblRequestCount.Location = new System.Drawing.Point(20, 114);
            this.lblRequestCount.Name = "lblRequestCount";
            this.lblRequestCount.Size = new System.Drawing.Size(78, 13);
            this.lblRequestCount.TabIndex = 6;
            this.lblRequestCount.Text = "Request Count";
            // 
            // lblrequestCountContent
            // 
            this.lblrequestCountContent.AutoSize = true;
            this.lblrequestCountContent.Location = new System.Drawing.Point(104, 114);
            this.lblrequestCountContent.Name = "lblrequestCountContent";
            this.lblrequestCountContent.Size = new System.Drawing.Size(81, 13);
            this.lblrequestCountContent.TabIndex = 7;
            this.lblrequestCountContent.Text = "[RequestCount]";
            // 
            // lblVersionContent
            // 
            this.lblVersionContent.AutoSize = true;
            this.lblVersionContent.Location = new System.Drawing.Point(104, 74);
            this.lblVersionContent.Name = "lblVersionContent";
            this.lblVersionContent.Size = new System.Drawing.Size(48, 13);
            this.lblVersionContent.TabIndex = 8;
            this.lblVersionContent.Text = "[Version]";
            // 
            // lblDatabaseContent
            // 
            this.lblDatabaseContent.AutoSize = true;
            this.lblDatabaseContent.Location = new System.Drawing.Point(104, 34);
            this.lblDatabaseContent.Name = "lblDatabaseContent";
            this.lblDatabaseContent.Size = new System.Drawing.Size(59, 13);
            this.lblDatabaseContent.TabIndex = 3;
            this.lblDatabaseContent.Text = "[Database]";
            // 
            // lblScenarioTypeContent
            // 
            this.lblScenarioTypeContent.AutoSize = true;
            this.lblScenarioTypeContent.Location = new System.Drawing.Point(104, 94);
            this.lblScenarioTypeContent.Name = "lblScenarioTypeContent";
            this.lblScenarioTypeContent.Size = new System.Drawing.Size(37, 13);
            this.lblScenarioTypeContent.TabIndex = 7;
            this.lblScenarioTypeContent.Text = "[Type]";
            // 
            // lblScenarioType
            // 
            this.lblScenarioType.AutoSize = true;
            this.lblScenarioType.Location = new System.Drawing.Point(22, 94);
            this.lblScenarioType.Name = "lblScenarioType";
            this.lblScenarioType.Size = new System.Drawing.Size(76, 13);
            this.lblScenarioType.TabIndex = 6;
            this.lblScenarioType.Text = "Scenario Type";
            // 
            // SummaryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblScenarioTypeContent);
            this.Controls.Add(this.lblScenarioType);
            this.Controls.Add(this.lblDatabaseContent);
            this.Controls.Add(this.lblVersionContent);
            this.Controls.Add(this.lblWebServer);
            this.Controls.Add(this.lblrequestCountContent);
            this.Controls.Add(this.lblWebServerContent);
            this.Controls.Add(this.lblRequestCount);
            this.Controls.Add(this.lblScenarioName);
            this.Controls.Add(this.lblScenarioVersion);
            this.Controls.Add(this.txtScenarioName);
            this.Controls.Add(this.lblDatabase);
            this.Name = "SummaryView";
            this.Size = new System.Drawing.Size(410, 169);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblWebServerContent;
        private System.Windows.Forms.Label lblWebServer;
        private System.Windows.Forms.Label lblScenarioName;
        private System.Windows.Forms.TextBox txtScenarioName;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.Label lblScenarioVersion;
        private System.Windows.Forms.Label lblRequestCount;
        private System.Windows.Forms.Label lblrequestCountContent;
        private System.Windows.Forms.Label lblVersionContent;
        private System.Windows.Forms.Label lblDatabaseContent;
        private System.Windows.Forms.Label lblScenarioTypeContent;
        private System.Windows.Forms.Label lblScenarioType;
    }
}

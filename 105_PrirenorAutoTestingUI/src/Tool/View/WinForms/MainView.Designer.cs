using System.ComponentModel;
using Prirenor.AutoTesting.UI.Properties;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms
{
	public partial class MainView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private System.Windows.Forms.Panel SummaryPanel;
		private System.Windows.Forms.Panel ScenarioListPanel;
		private System.Windows.Forms.Panel CommandPanel;
		private System.Windows.Forms.Button BtnOpenDir;
		private System.Windows.Forms.Button BtnOpenFile;
		private System.Windows.Forms.OpenFileDialog OpenScenarioFileDialog;
		private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog;
		private System.Windows.Forms.Panel TasksPanel;
		private System.Windows.Forms.TabControl DetailsTabControl;
		private System.Windows.Forms.TabPage TasksTab;
		private System.Windows.Forms.TabPage DataAssertsTab;
		private System.Windows.Forms.Panel DataAssertsPanel;
		private System.Windows.Forms.Button BtnRunTests;
		private System.Windows.Forms.Button BtnRecord;
		private System.Windows.Forms.Panel MessagesPanel;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.TabPage SummaryTab;
		private System.Windows.Forms.Button BtnAdvancedOptions;
		private System.Windows.Forms.TabControl FileExplorerTabControl;
		private System.Windows.Forms.TabPage FileExplorerTab;
		private System.Windows.Forms.PictureBox PictureBoxLogo;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof (MainView));
			this.SummaryPanel = new System.Windows.Forms.Panel();
			this.ScenarioListPanel = new System.Windows.Forms.Panel();
			this.CommandPanel = new System.Windows.Forms.Panel();
			this.PictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.BtnOpenFile = new System.Windows.Forms.Button();
			this.BtnRecord = new System.Windows.Forms.Button();
			this.BtnOpenDir = new System.Windows.Forms.Button();
			this.BtnAdvancedOptions = new System.Windows.Forms.Button();
			this.BtnRunTests = new System.Windows.Forms.Button();
			this.OpenScenarioFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.TasksPanel = new System.Windows.Forms.Panel();
			this.DetailsTabControl = new System.Windows.Forms.TabControl();
			this.SummaryTab = new System.Windows.Forms.TabPage();
			this.TasksTab = new System.Windows.Forms.TabPage();
			this.DataAssertsTab = new System.Windows.Forms.TabPage();
			this.DataAssertsPanel = new System.Windows.Forms.Panel();
			this.MessagesPanel = new System.Windows.Forms.Panel();
			this.FileExplorerTabControl = new System.Windows.Forms.TabControl();
			this.FileExplorerTab = new System.Windows.Forms.TabPage();
			this.btnSave = new System.Windows.Forms.Button();
			this.CommandPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureBoxLogo)).BeginInit();
			this.DetailsTabControl.SuspendLayout();
			this.SummaryTab.SuspendLayout();
			this.TasksTab.SuspendLayout();
			this.DataAssertsTab.SuspendLayout();
			this.FileExplorerTabControl.SuspendLayout();
			this.FileExplorerTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// SummaryPanel
			// 
			this.SummaryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SummaryPanel.Location = new System.Drawing.Point(0, 0);
			this.SummaryPanel.Margin = new System.Windows.Forms.Padding(4);
			this.SummaryPanel.Name = "SummaryPanel";
			this.SummaryPanel.Size = new System.Drawing.Size(647, 286);
			this.SummaryPanel.TabIndex = 0;
			this.SummaryPanel.TabStop = true;
			// 
			// ScenarioListPanel
			// 
			this.ScenarioListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ScenarioListPanel.Location = new System.Drawing.Point(4, 4);
			this.ScenarioListPanel.Margin = new System.Windows.Forms.Padding(4);
			this.ScenarioListPanel.Name = "ScenarioListPanel";
			this.ScenarioListPanel.Size = new System.Drawing.Size(251, 331);
			this.ScenarioListPanel.TabIndex = 0;
			this.ScenarioListPanel.TabStop = true;
			// 
			// CommandPanel
			// 
			this.CommandPanel.Controls.Add(this.BtnRunTests);
			this.CommandPanel.Controls.Add(this.PictureBoxLogo);
			this.CommandPanel.Controls.Add(this.BtnOpenFile);
			this.CommandPanel.Controls.Add(this.BtnRecord);
			this.CommandPanel.Controls.Add(this.BtnOpenDir);
			this.CommandPanel.Controls.Add(this.BtnAdvancedOptions);
			this.CommandPanel.Location = new System.Drawing.Point(3, 4);
			this.CommandPanel.Margin = new System.Windows.Forms.Padding(4);
			this.CommandPanel.Name = "CommandPanel";
			this.CommandPanel.Size = new System.Drawing.Size(960, 71);
			this.CommandPanel.TabIndex = 0;
			// 
			// PictureBoxLogo
			// 
			this.PictureBoxLogo.BackgroundImage = Properties.Resources.bizagilogo;
			this.PictureBoxLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.PictureBoxLogo.Location = new System.Drawing.Point(15, 14);
			this.PictureBoxLogo.Name = "PictureBoxLogo";
			this.PictureBoxLogo.Size = new System.Drawing.Size(150, 39);
			this.PictureBoxLogo.TabIndex = 5;
			this.PictureBoxLogo.TabStop = false;
			// 
			// BtnOpenFile
			// 
			this.BtnOpenFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.BtnOpenFile.Image = Properties.Resources.open_file;
			this.BtnOpenFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnOpenFile.Location = new System.Drawing.Point(406, 14);
			this.BtnOpenFile.Margin = new System.Windows.Forms.Padding(4);
			this.BtnOpenFile.Name = "BtnOpenFile";
			this.BtnOpenFile.Size = new System.Drawing.Size(130, 40);
			this.BtnOpenFile.TabIndex = 1;
			this.BtnOpenFile.Text = "&Load Scenario";
			this.BtnOpenFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnOpenFile.UseVisualStyleBackColor = true;
			this.BtnOpenFile.Click += new System.EventHandler(this.BtnOpenFileClick);
			// 
			// BtnRecord
			// 
			this.BtnRecord.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.BtnRecord.ForeColor = System.Drawing.SystemColors.ControlText;
			this.BtnRecord.Image = ((System.Drawing.Image)(resources.GetObject("BtnRecord.Image")));
			this.BtnRecord.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnRecord.Location = new System.Drawing.Point(253, 14);
			this.BtnRecord.Margin = new System.Windows.Forms.Padding(4);
			this.BtnRecord.Name = "BtnRecord";
			this.BtnRecord.Size = new System.Drawing.Size(145, 40);
			this.BtnRecord.TabIndex = 0;
			this.BtnRecord.Text = "&Record Scenario";
			this.BtnRecord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnRecord.UseVisualStyleBackColor = true;
			this.BtnRecord.Click += new System.EventHandler(this.BtnRecordClick);
			// 
			// BtnOpenDir
			// 
			this.BtnOpenDir.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.BtnOpenDir.Image = Properties.Resources.open_directory;
			this.BtnOpenDir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnOpenDir.Location = new System.Drawing.Point(544, 14);
			this.BtnOpenDir.Margin = new System.Windows.Forms.Padding(4);
			this.BtnOpenDir.Name = "BtnOpenDir";
			this.BtnOpenDir.Size = new System.Drawing.Size(191, 40);
			this.BtnOpenDir.TabIndex = 2;
			this.BtnOpenDir.Text = "Load &Multiple Scenarios";
			this.BtnOpenDir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnOpenDir.UseVisualStyleBackColor = true;
			this.BtnOpenDir.Click += new System.EventHandler(this.BtnOpenDirClick);
			// 
			// BtnAdvancedOptions
			// 
			this.BtnAdvancedOptions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BtnAdvancedOptions.ForeColor = System.Drawing.SystemColors.ControlText;
			this.BtnAdvancedOptions.Image = Properties.Resources.settings;
			this.BtnAdvancedOptions.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnAdvancedOptions.Location = new System.Drawing.Point(743, 14);
			this.BtnAdvancedOptions.Margin = new System.Windows.Forms.Padding(4);
			this.BtnAdvancedOptions.Name = "BtnAdvancedOptions";
			this.BtnAdvancedOptions.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.BtnAdvancedOptions.Size = new System.Drawing.Size(100, 40);
			this.BtnAdvancedOptions.TabIndex = 3;
			this.BtnAdvancedOptions.Text = "&Options";
			this.BtnAdvancedOptions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnAdvancedOptions.UseVisualStyleBackColor = true;
			this.BtnAdvancedOptions.Click += new System.EventHandler(this.BtnAdvancedOptionsClick);
			// 
			// BtnRunTests
			// 
			this.BtnRunTests.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.BtnRunTests.ForeColor = System.Drawing.SystemColors.ControlText;
			this.BtnRunTests.Image = Properties.Resources.run;
			this.BtnRunTests.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnRunTests.Location = new System.Drawing.Point(851, 14);
			this.BtnRunTests.Margin = new System.Windows.Forms.Padding(4);
			this.BtnRunTests.Name = "BtnRunTests";
			this.BtnRunTests.Size = new System.Drawing.Size(100, 40);
			this.BtnRunTests.TabIndex = 4;
			this.BtnRunTests.Text = "Run";
			this.BtnRunTests.UseVisualStyleBackColor = true;
			this.BtnRunTests.Click += new System.EventHandler(this.BtnRunTestsClick);
			// 
			// OpenScenarioFileDialog
			// 
			this.OpenScenarioFileDialog.Filter = "TEST Files | *.test";
			this.OpenScenarioFileDialog.Multiselect = true;
			// 
			// TasksPanel
			// 
			this.TasksPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TasksPanel.Location = new System.Drawing.Point(4, 4);
			this.TasksPanel.Margin = new System.Windows.Forms.Padding(4);
			this.TasksPanel.Name = "TasksPanel";
			this.TasksPanel.Size = new System.Drawing.Size(639, 278);
			this.TasksPanel.TabIndex = 0;
			// 
			// DetailsTabControl
			// 
			this.DetailsTabControl.Controls.Add(this.SummaryTab);
			this.DetailsTabControl.Controls.Add(this.TasksTab);
			this.DetailsTabControl.Controls.Add(this.DataAssertsTab);
			this.DetailsTabControl.Location = new System.Drawing.Point(303, 82);
			this.DetailsTabControl.Margin = new System.Windows.Forms.Padding(4);
			this.DetailsTabControl.Name = "DetailsTabControl";
			this.DetailsTabControl.SelectedIndex = 0;
			this.DetailsTabControl.Size = new System.Drawing.Size(655, 315);
			this.DetailsTabControl.TabIndex = 2;
			// 
			// SummaryTab
			// 
			this.SummaryTab.Controls.Add(this.SummaryPanel);
			this.SummaryTab.Location = new System.Drawing.Point(4, 25);
			this.SummaryTab.Margin = new System.Windows.Forms.Padding(4);
			this.SummaryTab.Name = "SummaryTab";
			this.SummaryTab.Size = new System.Drawing.Size(647, 286);
			this.SummaryTab.TabIndex = 2;
			this.SummaryTab.Text = "Summary";
			// 
			// TasksTab
			// 
			this.TasksTab.Controls.Add(this.TasksPanel);
			this.TasksTab.Location = new System.Drawing.Point(4, 25);
			this.TasksTab.Margin = new System.Windows.Forms.Padding(4);
			this.TasksTab.Name = "TasksTab";
			this.TasksTab.Padding = new System.Windows.Forms.Padding(4);
			this.TasksTab.Size = new System.Drawing.Size(647, 286);
			this.TasksTab.TabIndex = 0;
			this.TasksTab.Text = "Tasks";
			// 
			// DataAssertsTab
			// 
			this.DataAssertsTab.Controls.Add(this.DataAssertsPanel);
			this.DataAssertsTab.Location = new System.Drawing.Point(4, 25);
			this.DataAssertsTab.Margin = new System.Windows.Forms.Padding(4);
			this.DataAssertsTab.Name = "DataAssertsTab";
			this.DataAssertsTab.Padding = new System.Windows.Forms.Padding(4);
			this.DataAssertsTab.Size = new System.Drawing.Size(647, 286);
			this.DataAssertsTab.TabIndex = 1;
			this.DataAssertsTab.Text = "Data Assertions";
			// 
			// DataAssertsPanel
			// 
			this.DataAssertsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DataAssertsPanel.Location = new System.Drawing.Point(4, 4);
			this.DataAssertsPanel.Margin = new System.Windows.Forms.Padding(4);
			this.DataAssertsPanel.Name = "DataAssertsPanel";
			this.DataAssertsPanel.Size = new System.Drawing.Size(639, 278);
			this.DataAssertsPanel.TabIndex = 0;
			// 
			// MessagesPanel
			// 
			this.MessagesPanel.Location = new System.Drawing.Point(17, 476);
			this.MessagesPanel.Margin = new System.Windows.Forms.Padding(4);
			this.MessagesPanel.Name = "MessagesPanel";
			this.MessagesPanel.Size = new System.Drawing.Size(940, 338);
			this.MessagesPanel.TabIndex = 4;
			this.MessagesPanel.TabStop = true;
			// 
			// FileExplorerTabControl
			// 
			this.FileExplorerTabControl.Controls.Add(this.FileExplorerTab);
			this.FileExplorerTabControl.Location = new System.Drawing.Point(16, 84);
			this.FileExplorerTabControl.Margin = new System.Windows.Forms.Padding(4);
			this.FileExplorerTabControl.Name = "FileExplorerTabControl";
			this.FileExplorerTabControl.SelectedIndex = 0;
			this.FileExplorerTabControl.Size = new System.Drawing.Size(267, 368);
			this.FileExplorerTabControl.TabIndex = 1;
			// 
			// FileExplorerTab
			// 
			this.FileExplorerTab.Controls.Add(this.ScenarioListPanel);
			this.FileExplorerTab.Location = new System.Drawing.Point(4, 25);
			this.FileExplorerTab.Margin = new System.Windows.Forms.Padding(4);
			this.FileExplorerTab.Name = "FileExplorerTab";
			this.FileExplorerTab.Padding = new System.Windows.Forms.Padding(4);
			this.FileExplorerTab.Size = new System.Drawing.Size(259, 339);
			this.FileExplorerTab.TabIndex = 1;
			this.FileExplorerTab.Text = "File Explorer";
			// 
			// btnSave
			// 
			this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnSave.Image = Properties.Resources.save;
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.Location = new System.Drawing.Point(854, 413);
			this.btnSave.Margin = new System.Windows.Forms.Padding(4);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(100, 39);
			this.btnSave.TabIndex = 3;
			this.btnSave.Text = "&Save File";
			this.btnSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
			// 
			// MainView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 828);
			this.Controls.Add(this.FileExplorerTabControl);
			this.Controls.Add(this.MessagesPanel);
			this.Controls.Add(this.DetailsTabControl);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.CommandPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximumSize = new System.Drawing.Size(1002, 875);
			this.MinimumSize = new System.Drawing.Size(1002, 875);
			this.Name = "MainView";
			this.Tag = "9";
			this.Text = "Automatic Testing Tool";
			this.CommandPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PictureBoxLogo)).EndInit();
			this.DetailsTabControl.ResumeLayout(false);
			this.SummaryTab.ResumeLayout(false);
			this.TasksTab.ResumeLayout(false);
			this.DataAssertsTab.ResumeLayout(false);
			this.FileExplorerTabControl.ResumeLayout(false);
			this.FileExplorerTab.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

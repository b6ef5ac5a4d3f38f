namespace Prirenor.AutoTesting.UI.WinTestRunner
{
    public partial class FrmTestRunner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTestRunner));
            this.testCaseOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.lblTestCasePath = new System.Windows.Forms.Label();
            this.btnOpenDir = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBoxAdvancedOptions = new System.Windows.Forms.GroupBox();
            this.lblExecutionType = new System.Windows.Forms.Label();
            this.cbContinueOnError = new System.Windows.Forms.CheckBox();
            this.rbIteration = new System.Windows.Forms.RadioButton();
            this.numThreads = new System.Windows.Forms.NumericUpDown();
            this.lblLoopsTime = new System.Windows.Forms.Label();
            this.chkThreads = new System.Windows.Forms.CheckBox();
            this.rbTimeBased = new System.Windows.Forms.RadioButton();
            this.numIterations = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.scenarioProgressBar = new System.Windows.Forms.ProgressBar();
            this.txtOutput = new System.Windows.Forms.RichTextBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.btnRunTests = new System.Windows.Forms.Button();
            this.BtnLaunchEditor = new System.Windows.Forms.Button();
            this.btnBuildAllScenarios = new System.Windows.Forms.Button();
            this.btnRunAll = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAdvancedOptions = new System.Windows.Forms.Button();
            this.testFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxAdvancedOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numThreads)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIterations)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // testCaseOpenFileDialog
            // 
            this.testCaseOpenFileDialog.Filter = "TEST Files | *.test";
            this.testCaseOpenFileDialog.Multiselect = true;
            // 
            // txtFileName
            // 
            this.txtFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFileName.Location = new System.Drawing.Point(108, 16);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(363, 22);
            this.txtFileName.TabIndex = 2;
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.BackgroundImage = global::Prirenor.AutoTesting.UI.Resources.Resources.document;
            this.btnOpenFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnOpenFile.Location = new System.Drawing.Point(477, 15);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(24, 24);
            this.btnOpenFile.TabIndex = 0;
            this.toolTip.SetToolTip(this.btnOpenFile, "Open File");
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new System.EventHandler(this.BtnOpenFileClick);
            // 
            // lblTestCasePath
            // 
            this.lblTestCasePath.AutoSize = true;
            this.lblTestCasePath.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestCasePath.Location = new System.Drawing.Point(11, 19);
            this.lblTestCasePath.Name = "lblTestCasePath";
            this.lblTestCasePath.Size = new System.Drawing.Size(91, 17);
            this.lblTestCasePath.TabIndex = 5;
            this.lblTestCasePath.Text = " File location:";
            // 
            // btnOpenDir
            // 
            this.btnOpenDir.BackgroundImage = global::Prirenor.AutoTesting.UI.Resources.Resources.folderopen;
            this.btnOpenDir.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnOpenDir.Location = new System.Drawing.Point(505, 15);
            this.btnOpenDir.Name = "btnOpenDir";
            this.btnOpenDir.Size = new System.Drawing.Size(24, 24);
            this.btnOpenDir.TabIndex = 6;
            this.toolTip.SetToolTip(this.btnOpenDir, "Open Directory");
            this.btnOpenDir.UseVisualStyleBackColor = true;
            this.btnOpenDir.Click += new System.EventHandler(this.BtnOpenDirClick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(716, 706);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(3, 53);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxAdvancedOptions);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel5);
            this.splitContainer1.Size = new System.Drawing.Size(710, 650);
            this.splitContainer1.SplitterDistance = 132;
            this.splitContainer1.TabIndex = 21;
            // 
            // groupBoxAdvancedOptions
            // 
            this.groupBoxAdvancedOptions.Controls.Add(this.lblExecutionType);
            this.groupBoxAdvancedOptions.Controls.Add(this.cbContinueOnError);
            this.groupBoxAdvancedOptions.Controls.Add(this.rbIteration);
            this.groupBoxAdvancedOptions.Controls.Add(this.numThreads);
            this.groupBoxAdvancedOptions.Controls.Add(this.lblLoopsTime);
            this.groupBoxAdvancedOptions.Controls.Add(this.chkThreads);
            this.groupBoxAdvancedOptions.Controls.Add(this.rbTimeBased);
            this.groupBoxAdvancedOptions.Controls.Add(this.numIterations);
            this.groupBoxAdvancedOptions.Location = new System.Drawing.Point(7, 6);
            this.groupBoxAdvancedOptions.Name = "groupBoxAdvancedOptions";
            this.groupBoxAdvancedOptions.Size = new System.Drawing.Size(326, 122);
            this.groupBoxAdvancedOptions.TabIndex = 22;
            this.groupBoxAdvancedOptions.TabStop = false;
            this.groupBoxAdvancedOptions.Text = "Advanced Options";
            // 
            // lblExecutionType
            // 
            this.lblExecutionType.AutoSize = true;
            this.lblExecutionType.Location = new System.Drawing.Point(7, 20);
            this.lblExecutionType.Name = "lblExecutionType";
            this.lblExecutionType.Size = new System.Drawing.Size(81, 13);
            this.lblExecutionType.TabIndex = 0;
            this.lblExecutionType.Text = "Execution Type";
            // 
            // cbContinueOnError
            // 
            this.cbContinueOnError.AutoSize = true;
            this.cbContinueOnError.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbContinueOnError.Location = new System.Drawing.Point(7, 96);
            this.cbContinueOnError.Name = "cbContinueOnError";
            this.cbContinueOnError.Size = new System.Drawing.Size(114, 17);
            this.cbContinueOnError.TabIndex = 14;
            this.cbContinueOnError.Text = "Continue on Error?";
            this.cbContinueOnError.UseVisualStyleBackColor = true;
            // 
            // rbIteration
            // 
            this.rbIteration.AutoSize = true;
            this.rbIteration.Checked = true;
            this.rbIteration.Location = new System.Drawing.Point(196, 20);
            this.rbIteration.Name = "rbIteration";
            this.rbIteration.Size = new System.Drawing.Size(60, 17);
            this.rbIteration.TabIndex = 19;
            this.rbIteration.TabStop = true;
            this.rbIteration.Text = "Repeat";
            this.rbIteration.UseVisualStyleBackColor = true;
            this.rbIteration.CheckedChanged += new System.EventHandler(this.RbIterationCheckedChanged);
            // 
            // numThreads
            // 
            this.numThreads.Enabled = false;
            this.numThreads.Location = new System.Drawing.Point(107, 70);
            this.numThreads.Name = "numThreads";
            this.numThreads.Size = new System.Drawing.Size(38, 20);
            this.numThreads.TabIndex = 21;
            this.numThreads.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numThreads.ValueChanged += new System.EventHandler(this.NumThreadsValueChanged);
            // 
            // lblLoopsTime
            // 
            this.lblLoopsTime.AutoSize = true;
            this.lblLoopsTime.Location = new System.Drawing.Point(7, 44);
            this.lblLoopsTime.Name = "lblLoopsTime";
            this.lblLoopsTime.Size = new System.Drawing.Size(60, 13);
            this.lblLoopsTime.TabIndex = 13;
            this.lblLoopsTime.Text = "Repetitions";
            // 
            // chkThreads
            // 
            this.chkThreads.AutoSize = true;
            this.chkThreads.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkThreads.Location = new System.Drawing.Point(6, 71);
            this.chkThreads.Name = "chkThreads";
            this.chkThreads.Size = new System.Drawing.Size(65, 17);
            this.chkThreads.TabIndex = 20;
            this.chkThreads.Text = "Threads";
            this.chkThreads.UseVisualStyleBackColor = true;
            this.chkThreads.CheckedChanged += new System.EventHandler(this.ChkThreadsCheckedChanged);
            // 
            // rbTimeBased
            // 
            this.rbTimeBased.AutoSize = true;
            this.rbTimeBased.Location = new System.Drawing.Point(109, 20);
            this.rbTimeBased.Name = "rbTimeBased";
            this.rbTimeBased.Size = new System.Drawing.Size(81, 17);
            this.rbTimeBased.TabIndex = 20;
            this.rbTimeBased.Text = "Time Based";
            this.rbTimeBased.UseVisualStyleBackColor = true;
            this.rbTimeBased.CheckedChanged += new System.EventHandler(this.RbTimeBasedCheckedChanged);
            // 
            // numIterations
            // 
            this.numIterations.Location = new System.Drawing.Point(107, 42);
            this.numIterations.Name = "numIterations";
            this.numIterations.Size = new System.Drawing.Size(38, 20);
            this.numIterations.TabIndex = 12;
            this.numIterations.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numIterations.ValueChanged += new System.EventHandler(this.NumIterationsValueChanged);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.scenarioProgressBar, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.txtOutput, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(710, 514);
            this.tableLayoutPanel5.TabIndex = 14;
            // 
            // scenarioProgressBar
            // 
            this.scenarioProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scenarioProgressBar.Location = new System.Drawing.Point(3, 487);
            this.scenarioProgressBar.Name = "scenarioProgressBar";
            this.scenarioProgressBar.Size = new System.Drawing.Size(704, 24);
            this.scenarioProgressBar.TabIndex = 12;
            // 
            // txtOutput
            // 
            this.txtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtOutput.Location = new System.Drawing.Point(6, 66);
            this.txtOutput.Margin = new System.Windows.Forms.Padding(6);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.Size = new System.Drawing.Size(698, 412);
            this.txtOutput.TabIndex = 3;
            this.txtOutput.Text = "";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 5;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.322034F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.67797F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.33523F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 43.46591F));
            this.tableLayoutPanel4.Controls.Add(this.btnAdvancedOptions, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.BtnLaunchEditor, 4, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnBuildAllScenarios, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnRunAll, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnRunTests, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(704, 54);
            this.tableLayoutPanel4.TabIndex = 13;
            // 
            // btnRunTests
            // 
            this.btnRunTests.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnRunTests.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRunTests.Image = ((System.Drawing.Image)(resources.GetObject("btnRunTests.Image")));
            this.btnRunTests.Location = new System.Drawing.Point(58, 3);
            this.btnRunTests.Name = "btnRunTests";
            this.btnRunTests.Size = new System.Drawing.Size(48, 48);
            this.btnRunTests.TabIndex = 1;
            this.btnRunTests.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRunTests.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip.SetToolTip(this.btnRunTests, "Run Test");
            this.btnRunTests.UseVisualStyleBackColor = true;
            this.btnRunTests.Click += new System.EventHandler(this.BtnRunTestsClick);
            // 
            // BtnLaunchEditor
            // 
            this.BtnLaunchEditor.Location = new System.Drawing.Point(449, 3);
            this.BtnLaunchEditor.Name = "BtnLaunchEditor";
            this.BtnLaunchEditor.Size = new System.Drawing.Size(90, 23);
            this.BtnLaunchEditor.TabIndex = 8;
            this.BtnLaunchEditor.Text = "Launch Editor";
            this.BtnLaunchEditor.UseVisualStyleBackColor = true;
            this.BtnLaunchEditor.Visible = false;
            this.BtnLaunchEditor.Click += new System.EventHandler(this.BtnLaunchEditorClick);
            // 
            // btnBuildAllScenarios
            // 
            this.btnBuildAllScenarios.Location = new System.Drawing.Point(335, 3);
            this.btnBuildAllScenarios.Name = "btnBuildAllScenarios";
            this.btnBuildAllScenarios.Size = new System.Drawing.Size(101, 23);
            this.btnBuildAllScenarios.TabIndex = 7;
            this.btnBuildAllScenarios.Text = "Build Scenarios";
            this.btnBuildAllScenarios.UseVisualStyleBackColor = true;
            this.btnBuildAllScenarios.Visible = false;
            this.btnBuildAllScenarios.Click += new System.EventHandler(this.BtnBuildAllScenariosClick);
            // 
            // btnRunAll
            // 
            this.btnRunAll.Location = new System.Drawing.Point(239, 3);
            this.btnRunAll.Name = "btnRunAll";
            this.btnRunAll.Size = new System.Drawing.Size(90, 23);
            this.btnRunAll.TabIndex = 6;
            this.btnRunAll.Text = "Run All Tests";
            this.btnRunAll.UseVisualStyleBackColor = true;
            this.btnRunAll.Visible = false;
            this.btnRunAll.Click += new System.EventHandler(this.BtnRunAllClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtFileName);
            this.panel1.Controls.Add(this.btnOpenDir);
            this.panel1.Controls.Add(this.btnOpenFile);
            this.panel1.Controls.Add(this.lblTestCasePath);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(710, 44);
            this.panel1.TabIndex = 22;
            // 
            // btnAdvancedOptions
            // 
            this.btnAdvancedOptions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAdvancedOptions.Image = global::Prirenor.AutoTesting.UI.Resources.Resources.otheroptions;
            this.btnAdvancedOptions.Location = new System.Drawing.Point(3, 3);
            this.btnAdvancedOptions.Name = "btnAdvancedOptions";
            this.btnAdvancedOptions.Size = new System.Drawing.Size(48, 48);
            this.btnAdvancedOptions.TabIndex = 21;
            this.toolTip.SetToolTip(this.btnAdvancedOptions, "Show Advanced Options");
            this.btnAdvancedOptions.UseVisualStyleBackColor = true;
            this.btnAdvancedOptions.Click += new System.EventHandler(this.BtnAdvancedOptionsClick);
            // 
            // FrmTestRunner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(716, 706);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = Vision.Resources.Forms.Icons.PrireNor_Big;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(732, 745);
            this.MinimumSize = new System.Drawing.Size(732, 745);
            this.Name = "FrmTestRunner";
            this.Text = "Execute Scenario";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxAdvancedOptions.ResumeLayout(false);
            this.groupBoxAdvancedOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numThreads)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIterations)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.OpenFileDialog testCaseOpenFileDialog;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnOpenFile;
        private System.Windows.Forms.Label lblTestCasePath;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RadioButton rbTimeBased;
        private System.Windows.Forms.RadioButton rbIteration;
        private System.Windows.Forms.Label lblLoopsTime;
        private System.Windows.Forms.NumericUpDown numIterations;
        private System.Windows.Forms.CheckBox cbContinueOnError;
        private System.Windows.Forms.CheckBox chkThreads;
        private System.Windows.Forms.NumericUpDown numThreads;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.ProgressBar scenarioProgressBar;
        private System.Windows.Forms.RichTextBox txtOutput;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button btnRunAll;
        private System.Windows.Forms.Button btnRunTests;
        private System.Windows.Forms.Button btnBuildAllScenarios;
        private System.Windows.Forms.Button btnOpenDir;
        private System.Windows.Forms.FolderBrowserDialog testFolderBrowserDialog;
        private System.Windows.Forms.Button BtnLaunchEditor;
        private System.Windows.Forms.GroupBox groupBoxAdvancedOptions;
        private System.Windows.Forms.Label lblExecutionType;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnAdvancedOptions;
    }
}

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    using System.Windows.Forms;

    using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
    using Prirenor.Injection.Attributes;
    using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
    using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;

    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class AdvancedOptionsView : UserControl, IAdvancedOptionsView
    {
        private bool _databaseInfoChanged;
        /// <summary>
        /// Gets or sets the iterations.
        /// </summary>
        /// <value>The iterations.</value>
        public int Iterations
        {
            get { return (int) NumIterations.Value; }
            set
            {
                if (NumIterations.Value != value)
                    NumIterations.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the threads.
        /// </summary>
        /// <value>The threads.</value>
        public int Threads
        {
            get { return (int) NumThreads.Value; }
            set
            {
                if (NumThreads.Value != value)
                    NumThreads.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sequential.
        /// </summary>
        /// <value><c>true</c> if this instance is sequential; otherwise, <c>false</c>.</value>
        public bool IsSequential
        {
            get { return RbIteration.Checked; }
            set
            {
                if (RbIteration.Checked != value)
                    RbIteration.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is time based.
        /// </summary>
        /// <value><c>true</c> if this instance is time based; otherwise, <c>false</c>.</value>
        public bool IsTimeBased
        {
            get { return RbTimeBased.Checked; }
            set
            {
                if (RbTimeBased.Checked != value)
                    RbTimeBased.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance continue on error.
        /// </summary>
        /// <value><c>true</c> if this instance continue on error; otherwise, <c>false</c>.</value>
        public bool ContinueOnError
        {
            get { return ChkContinueOnError.Checked; }
            set
            {
                if (ChkContinueOnError.Checked != value)
                    ChkContinueOnError.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [threads enabled].
        /// </summary>
        /// <value><c>true</c> if [threads enabled]; otherwise, <c>false</c>.</value>
        public bool ThreadsEnabled
        {
            get { return ChkThreads.Checked; }
            set
            {
                if (ChkThreads.Checked != value)
                    ChkThreads.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>The host.</value>
        public string Host
        {
            get { return TxtHost.Text; }
            set
            {
                if (TxtHost.Text != value)
                    TxtHost.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        public int Timeout
        {
            get { return (int) NumTimeout.Value; }
            set
            {
                if (NumTimeout.Value != value)
                    NumTimeout.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            get { return TxtConnectionString.Text; }
            set
            {
                if (TxtConnectionString.Text != value)
                    TxtConnectionString.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        /// <value>The provider.</value>
        public string Provider
        {
            get { return TxtProvider.Text; }
            set
            {
                if (TxtProvider.Text != value)
                    TxtProvider.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the folder for execution log.
        /// </summary>
        /// <value>The folder for execution log.</value>
        public string FolderForExecutionLog
        {
            get { return TxtFolderForExecutionLog.Text; }
            set
            {
                if (TxtFolderForExecutionLog.Text != value)
                    TxtFolderForExecutionLog.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the folder for recording log.
        /// </summary>
        /// <value>The folder for recording log.</value>
        public string FolderForRecordingLog
        {
            get { return TxtFolderForRecordingLog.Text; }
            set
            {
                if (TxtFolderForRecordingLog.Text != value)
                    TxtFolderForRecordingLog.Text = value;
            }
        }

        public event System.EventHandler<AdvancedOptionsEventArgs> AdvancedOptionsChanged;
       
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedOptionsView"/> class.
        /// </summary>
        public AdvancedOptionsView()
        {
            InitializeComponent();
        }

        void AdvancedOptionsView_Load(object sender, System.EventArgs e)
        {
            _databaseInfoChanged = false;
        }

        void RbTimeBasedCheckedChanged(object sender, System.EventArgs e)
        {
            LblLoopsTime.Text = RbTimeBased.Checked ? "Running time (min)" : "Repetitions";
        }

        void RbIterationCheckedChanged(object sender, System.EventArgs e)
        {
            LblLoopsTime.Text = RbIteration.Checked ? "Repetitions" : "Running time (min)";
        }

        void NumIterationsValueChanged(object sender, System.EventArgs e)
        {
            if (NumIterations.Value < 1)
                NumIterations.Value = 1;
        }

        void NumThreadsValueChanged(object sender, System.EventArgs e)
        {
            if (NumThreads.Value < 1)
                NumThreads.Value = 1;
        }

        void ChkThreadsCheckedChanged(object sender, System.EventArgs e)
        {
            NumThreads.Enabled = ChkThreads.Checked;
            ThreadsEnabled = ChkThreads.Checked;
        }

        void TxtConnectionStringTextChanged(object sender, System.EventArgs e)
        {
            _databaseInfoChanged = true;
        }

        void TxtProviderTextChanged(object sender, System.EventArgs e)
        {
            _databaseInfoChanged = true;
        }

        /// <summary>
        /// Notifies the changed.
        /// </summary>
        internal void NotifyChanged()
        {
            if (AdvancedOptionsChanged != null)
            {
                var args = new AdvancedOptionsEventArgs();
                args.IsSequential = IsSequential;
                args.IsTimeBased = IsTimeBased;
                args.ContinueOnError = ContinueOnError;
                args.Iterations = Iterations;
                args.Threads = Threads;
                args.Host = Host;
                args.ConnectionString = ConnectionString;
                args.Provider = Provider;
                args.FolderForExecutionLog = FolderForExecutionLog;
                args.FolderForRecordingLog = FolderForRecordingLog;
                args.DatabaseInfoChanged = _databaseInfoChanged;
                AdvancedOptionsChanged(this, args);
            }
        }


        #region Event

        private void btnChangeRecordingLogDir_Click(object sender, System.EventArgs e)
        {
            string selectedPath = SelectFolder(TxtFolderForRecordingLog.Text);
            if (selectedPath != null)
            {
                TxtFolderForRecordingLog.Text = selectedPath;
            }
        }

        private void btnChangeExecutionLogDir_Click(object sender, System.EventArgs e)
        {
            string selectedPath = SelectFolder(TxtFolderForExecutionLog.Text);
            if (selectedPath != null)
            {
                TxtFolderForExecutionLog.Text = selectedPath;
            }
        }

        private string SelectFolder(string path)
        {
            var dialog = new FolderBrowserDialog();
            dialog.SelectedPath = path;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                return dialog.SelectedPath;
            }

            return null;
        }

        #endregion

        #region Component Designer generated code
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
            AdvancedOptionsGroupBox = new System.Windows.Forms.GroupBox();
            Tbc = new System.Windows.Forms.TabControl();
            TbpExecution = new System.Windows.Forms.TabPage();
            LblExecutionType = new System.Windows.Forms.Label();
            NumIterations = new System.Windows.Forms.NumericUpDown();
            RbTimeBased = new System.Windows.Forms.RadioButton();
            LblTimeout = new System.Windows.Forms.Label();
            ChkThreads = new System.Windows.Forms.CheckBox();
            NumTimeout = new System.Windows.Forms.NumericUpDown();
            LblLoopsTime = new System.Windows.Forms.Label();
            NumThreads = new System.Windows.Forms.NumericUpDown();
            RbIteration = new System.Windows.Forms.RadioButton();
            ChkContinueOnError = new System.Windows.Forms.CheckBox();
            TbpConnection = new System.Windows.Forms.TabPage();
            LblHost = new System.Windows.Forms.Label();
            TxtProvider = new System.Windows.Forms.TextBox();
            LblConnectionString = new System.Windows.Forms.Label();
            TxtConnectionString = new System.Windows.Forms.TextBox();
            LblProvider = new System.Windows.Forms.Label();
            TxtHost = new System.Windows.Forms.TextBox();
            TbpLogs = new System.Windows.Forms.TabPage();
            LblFolderForExecutionLog = new System.Windows.Forms.Label();
            LblFolderForRecordingLog = new System.Windows.Forms.Label();
            TxtFolderForExecutionLog = new System.Windows.Forms.TextBox();
            TxtFolderForRecordingLog = new System.Windows.Forms.TextBox();
            btnChangeRecordingLogDir = new System.Windows.Forms.Button();
            btnChangeExecutionLogDir = new System.Windows.Forms.Button();
            AdvancedOptionsGroupBox.SuspendLayout();
            Tbc.SuspendLayout();
            TbpExecution.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)NumIterations).BeginInit();
            ((System.ComponentModel.ISupportInitialize)NumTimeout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)NumThreads).BeginInit();
            TbpConnection.SuspendLayout();
            TbpLogs.SuspendLayout();
            SuspendLayout();
            // 
            // AdvancedOptionsGroupBox
            // 
            AdvancedOptionsGroupBox.Controls.Add(Tbc);
            AdvancedOptionsGroupBox.Location = new System.Drawing.Point(4, 4);
            AdvancedOptionsGroupBox.Name = "AdvancedOptionsGroupBox";
            AdvancedOptionsGroupBox.Size = new System.Drawing.Size(336, 223);
            AdvancedOptionsGroupBox.TabIndex = 0;
            AdvancedOptionsGroupBox.TabStop = false;
            AdvancedOptionsGroupBox.Text = "Advanced Options";
            // 
            // Tbc
            // 
            Tbc.Controls.Add(TbpExecution);
            Tbc.Controls.Add(TbpConnection);
            Tbc.Controls.Add(TbpLogs);
            Tbc.Location = new System.Drawing.Point(3, 19);
            Tbc.Name = "Tbc";
            Tbc.SelectedIndex = 0;
            Tbc.Size = new System.Drawing.Size(327, 200);
            Tbc.TabIndex = 18;
            // 
            // TbpExecution
            // 
            TbpExecution.Controls.Add(LblExecutionType);
            TbpExecution.Controls.Add(NumIterations);
            TbpExecution.Controls.Add(RbTimeBased);
            TbpExecution.Controls.Add(LblTimeout);
            TbpExecution.Controls.Add(ChkThreads);
            TbpExecution.Controls.Add(NumTimeout);
            TbpExecution.Controls.Add(LblLoopsTime);
            TbpExecution.Controls.Add(NumThreads);
            TbpExecution.Controls.Add(RbIteration);
            TbpExecution.Controls.Add(ChkContinueOnError);
            TbpExecution.Location = new System.Drawing.Point(4, 22);
            TbpExecution.Name = "TbpExecution";
            TbpExecution.Padding = new System.Windows.Forms.Padding(3);
            TbpExecution.Size = new System.Drawing.Size(319, 174);
            TbpExecution.TabIndex = 0;
            TbpExecution.Text = "Execution";
            TbpExecution.UseVisualStyleBackColor = true;
            // 
            // LblExecutionType
            // 
            LblExecutionType.AutoSize = true;
            LblExecutionType.Location = new System.Drawing.Point(11, 12);
            LblExecutionType.Name = "LblExecutionType";
            LblExecutionType.Size = new System.Drawing.Size(81, 13);
            LblExecutionType.TabIndex = 0;
            LblExecutionType.Text = "Execution Type";
            // 
            // NumIterations
            // 
            NumIterations.Location = new System.Drawing.Point(111, 34);
            NumIterations.Name = "NumIterations";
            NumIterations.Size = new System.Drawing.Size(38, 20);
            NumIterations.TabIndex = 4;
            NumIterations.Value = new decimal(new int[] { 1, 0, 0, 0 });
            NumIterations.ValueChanged += NumIterationsValueChanged;
            // 
            // RbTimeBased
            // 
            RbTimeBased.AutoSize = true;
            RbTimeBased.Location = new System.Drawing.Point(177, 10);
            RbTimeBased.Name = "RbTimeBased";
            RbTimeBased.Size = new System.Drawing.Size(81, 17);
            RbTimeBased.TabIndex = 2;
            RbTimeBased.Text = "Time Based";
            RbTimeBased.UseVisualStyleBackColor = true;
            RbTimeBased.CheckedChanged += RbTimeBasedCheckedChanged;
            // 
            // LblTimeout
            // 
            LblTimeout.AutoSize = true;
            LblTimeout.Location = new System.Drawing.Point(11, 112);
            LblTimeout.Name = "LblTimeout";
            LblTimeout.Size = new System.Drawing.Size(94, 13);
            LblTimeout.TabIndex = 8;
            LblTimeout.Text = "Timeout (seconds)";
            // 
            // ChkThreads
            // 
            ChkThreads.AutoSize = true;
            ChkThreads.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            ChkThreads.Location = new System.Drawing.Point(10, 63);
            ChkThreads.Name = "ChkThreads";
            ChkThreads.Size = new System.Drawing.Size(65, 17);
            ChkThreads.TabIndex = 5;
            ChkThreads.Text = "Threads";
            ChkThreads.UseVisualStyleBackColor = true;
            ChkThreads.CheckedChanged += ChkThreadsCheckedChanged;
            // 
            // NumTimeout
            // 
            NumTimeout.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            NumTimeout.Location = new System.Drawing.Point(111, 111);
            NumTimeout.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            NumTimeout.Name = "NumTimeout";
            NumTimeout.Size = new System.Drawing.Size(60, 20);
            NumTimeout.TabIndex = 9;
            // 
            // LblLoopsTime
            // 
            LblLoopsTime.AutoSize = true;
            LblLoopsTime.Location = new System.Drawing.Point(11, 36);
            LblLoopsTime.Name = "LblLoopsTime";
            LblLoopsTime.Size = new System.Drawing.Size(60, 13);
            LblLoopsTime.TabIndex = 3;
            LblLoopsTime.Text = "Repetitions";
            // 
            // NumThreads
            // 
            NumThreads.Enabled = false;
            NumThreads.Location = new System.Drawing.Point(111, 62);
            NumThreads.Name = "NumThreads";
            NumThreads.Size = new System.Drawing.Size(38, 20);
            NumThreads.TabIndex = 6;
            NumThreads.Value = new decimal(new int[] { 1, 0, 0, 0 });
            NumThreads.ValueChanged += NumThreadsValueChanged;
            // 
            // RbIteration
            // 
            RbIteration.AutoSize = true;
            RbIteration.Checked = true;
            RbIteration.Location = new System.Drawing.Point(111, 10);
            RbIteration.Name = "RbIteration";
            RbIteration.Size = new System.Drawing.Size(60, 17);
            RbIteration.TabIndex = 1;
            RbIteration.TabStop = true;
            RbIteration.Text = "Repeat";
            RbIteration.UseVisualStyleBackColor = true;
            RbIteration.CheckedChanged += RbIterationCheckedChanged;
            // 
            // ChkContinueOnError
            // 
            ChkContinueOnError.AutoSize = true;
            ChkContinueOnError.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            ChkContinueOnError.Location = new System.Drawing.Point(11, 88);
            ChkContinueOnError.Name = "ChkContinueOnError";
            ChkContinueOnError.Size = new System.Drawing.Size(114, 17);
            ChkContinueOnError.TabIndex = 7;
            ChkContinueOnError.Text = "Continue on Error?";
            ChkContinueOnError.UseVisualStyleBackColor = true;
            // 
            // TbpConnection
            // 
            TbpConnection.Controls.Add(LblHost);
            TbpConnection.Controls.Add(TxtProvider);
            TbpConnection.Controls.Add(LblConnectionString);
            TbpConnection.Controls.Add(TxtConnectionString);
            TbpConnection.Controls.Add(LblProvider);
            TbpConnection.Controls.Add(TxtHost);
            TbpConnection.Location = new System.Drawing.Point(4, 22);
            TbpConnection.Name = "TbpConnection";
            TbpConnection.Padding = new System.Windows.Forms.Padding(3);
            TbpConnection.Size = new System.Drawing.Size(319, 174);
            TbpConnection.TabIndex = 1;
            TbpConnection.Text = "Connection";
            TbpConnection.UseVisualStyleBackColor = true;
            // 
            // LblHost
            // 
            LblHost.AutoSize = true;
            LblHost.Location = new System.Drawing.Point(39, 13);
            LblHost.Name = "LblHost";
            LblHost.Size = new System.Drawing.Size(29, 13);
            LblHost.TabIndex = 10;
            LblHost.Text = "Host";
            // 
            // TxtProvider
            // 
            TxtProvider.Location = new System.Drawing.Point(70, 62);
            TxtProvider.Name = "TxtProvider";
            TxtProvider.Size = new System.Drawing.Size(245, 20);
            TxtProvider.TabIndex = 15;
            TxtProvider.TextChanged += TxtProviderTextChanged;
            // 
            // LblConnectionString
            // 
            LblConnectionString.AutoSize = true;
            LblConnectionString.Location = new System.Drawing.Point(7, 38);
            LblConnectionString.Name = "LblConnectionString";
            LblConnectionString.Size = new System.Drawing.Size(61, 13);
            LblConnectionString.TabIndex = 12;
            LblConnectionString.Text = "Connection";
            // 
            // TxtConnectionString
            // 
            TxtConnectionString.Location = new System.Drawing.Point(70, 38);
            TxtConnectionString.Name = "TxtConnectionString";
            TxtConnectionString.Size = new System.Drawing.Size(245, 20);
            TxtConnectionString.TabIndex = 13;
            TxtConnectionString.TextChanged += TxtConnectionStringTextChanged;
            // 
            // LblProvider
            // 
            LblProvider.AutoSize = true;
            LblProvider.Location = new System.Drawing.Point(22, 62);
            LblProvider.Name = "LblProvider";
            LblProvider.Size = new System.Drawing.Size(46, 13);
            LblProvider.TabIndex = 14;
            LblProvider.Text = "Provider";
            // 
            // TxtHost
            // 
            TxtHost.Location = new System.Drawing.Point(70, 13);
            TxtHost.Name = "TxtHost";
            TxtHost.Size = new System.Drawing.Size(245, 20);
            TxtHost.TabIndex = 11;
            // 
            // TbpLogs
            // 
            TbpLogs.Controls.Add(btnChangeExecutionLogDir);
            TbpLogs.Controls.Add(btnChangeRecordingLogDir);
            TbpLogs.Controls.Add(LblFolderForExecutionLog);
            TbpLogs.Controls.Add(LblFolderForRecordingLog);
            TbpLogs.Controls.Add(TxtFolderForExecutionLog);
            TbpLogs.Controls.Add(TxtFolderForRecordingLog);
            TbpLogs.Location = new System.Drawing.Point(4, 22);
            TbpLogs.Name = "TbpLogs";
            TbpLogs.Padding = new System.Windows.Forms.Padding(3);
            TbpLogs.Size = new System.Drawing.Size(319, 174);
            TbpLogs.TabIndex = 2;
            TbpLogs.Text = "Logs";
            TbpLogs.UseVisualStyleBackColor = true;
            // 
            // LblFolderForExecutionLog
            // 
            LblFolderForExecutionLog.AutoSize = true;
            LblFolderForExecutionLog.Location = new System.Drawing.Point(7, 60);
            LblFolderForExecutionLog.Name = "LblFolderForExecutionLog";
            LblFolderForExecutionLog.Size = new System.Drawing.Size(71, 13);
            LblFolderForExecutionLog.TabIndex = 16;
            LblFolderForExecutionLog.Text = "Execution log";
            // 
            // LblFolderForRecordingLog
            // 
            LblFolderForRecordingLog.AutoSize = true;
            LblFolderForRecordingLog.Location = new System.Drawing.Point(7, 10);
            LblFolderForRecordingLog.Name = "LblFolderForRecordingLog";
            LblFolderForRecordingLog.Size = new System.Drawing.Size(73, 13);
            LblFolderForRecordingLog.TabIndex = 16;
            LblFolderForRecordingLog.Text = "Recording log";
            // 
            // TxtFolderForExecutionLog
            // 
            TxtFolderForExecutionLog.Location = new System.Drawing.Point(10, 76);
            TxtFolderForExecutionLog.Name = "TxtFolderForExecutionLog";
            TxtFolderForExecutionLog.ReadOnly = true;
            TxtFolderForExecutionLog.Size = new System.Drawing.Size(277, 20);
            TxtFolderForExecutionLog.TabIndex = 17;
            // 
            // TxtFolderForRecordingLog
            // 
            TxtFolderForRecordingLog.Location = new System.Drawing.Point(10, 26);
            TxtFolderForRecordingLog.Name = "TxtFolderForRecordingLog";
            TxtFolderForRecordingLog.ReadOnly = true;
            TxtFolderForRecordingLog.Size = new System.Drawing.Size(277, 20);
            TxtFolderForRecordingLog.TabIndex = 17;
            // 
            // btnChangeRecordingLogDir
            // 
            btnChangeRecordingLogDir.Location = new System.Drawing.Point(293, 26);
            btnChangeRecordingLogDir.Name = "btnChangeRecordingLogDir";
            btnChangeRecordingLogDir.Size = new System.Drawing.Size(19, 19);
            btnChangeRecordingLogDir.TabIndex = 18;
            btnChangeRecordingLogDir.Text = ">";
            btnChangeRecordingLogDir.UseVisualStyleBackColor = true;
            btnChangeRecordingLogDir.Click += btnChangeRecordingLogDir_Click;
            // 
            // btnChangeExecutionLogDir
            // 
            btnChangeExecutionLogDir.Location = new System.Drawing.Point(293, 76);
            btnChangeExecutionLogDir.Name = "btnChangeExecutionLogDir";
            btnChangeExecutionLogDir.Size = new System.Drawing.Size(19, 19);
            btnChangeExecutionLogDir.TabIndex = 19;
            btnChangeExecutionLogDir.Text = ">";
            btnChangeExecutionLogDir.UseVisualStyleBackColor = true;
            btnChangeExecutionLogDir.Click += btnChangeExecutionLogDir_Click;
            // 
            // AdvancedOptionsView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(AdvancedOptionsGroupBox);
            Name = "AdvancedOptionsView";
            Size = new System.Drawing.Size(344, 227);
            Load += AdvancedOptionsView_Load;
            AdvancedOptionsGroupBox.ResumeLayout(false);
            Tbc.ResumeLayout(false);
            TbpExecution.ResumeLayout(false);
            TbpExecution.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)NumIterations).EndInit();
            ((System.ComponentModel.ISupportInitialize)NumTimeout).EndInit();
            ((System.ComponentModel.ISupportInitialize)NumThreads).EndInit();
            TbpConnection.ResumeLayout(false);
            TbpConnection.PerformLayout();
            TbpLogs.ResumeLayout(false);
            TbpLogs.PerformLayout();
            ResumeLayout(false);
        }

        #endregion


        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox AdvancedOptionsGroupBox;

        private System.Windows.Forms.Label LblExecutionType;
        private System.Windows.Forms.CheckBox ChkContinueOnError;
        private System.Windows.Forms.RadioButton RbIteration;
        private System.Windows.Forms.NumericUpDown NumThreads;
        private System.Windows.Forms.Label LblLoopsTime;
        private System.Windows.Forms.CheckBox ChkThreads;
        private System.Windows.Forms.RadioButton RbTimeBased;
        private System.Windows.Forms.NumericUpDown NumIterations;
        private System.Windows.Forms.TextBox TxtHost;
        private System.Windows.Forms.Label LblHost;
        private System.Windows.Forms.TextBox TxtProvider;
        private System.Windows.Forms.TextBox TxtConnectionString;
        private System.Windows.Forms.Label LblProvider;
        private System.Windows.Forms.Label LblConnectionString;
        private System.Windows.Forms.Label LblTimeout;
        private System.Windows.Forms.NumericUpDown NumTimeout;
        private System.Windows.Forms.TextBox TxtFolderForRecordingLog;
        private System.Windows.Forms.Label LblFolderForRecordingLog;
        private System.Windows.Forms.TabControl Tbc;
        private System.Windows.Forms.TabPage TbpExecution;
        private System.Windows.Forms.TabPage TbpConnection;
        private System.Windows.Forms.TabPage TbpLogs;
        private System.Windows.Forms.Label LblFolderForExecutionLog;
        private System.Windows.Forms.TextBox TxtFolderForExecutionLog;

        private System.Windows.Forms.Button btnChangeRecordingLogDir;
        private System.Windows.Forms.Button btnChangeExecutionLogDir;
    }

}

using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Prirenor.AutoTesting.Scenario;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.UI.Resources;
using PrireNor.Commons.DependencyInjection.Applications;
using Vision.DA;

namespace Prirenor.AutoTesting.UI.WinTestRunner
{
    /// <summary>
    ///     Test Runner Form
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FrmTestRunner : Form
    {
        private readonly string _host;
        private readonly IAutoTestingFacade _autoTestingFacade;
        private bool _isDirectory;

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="FrmTestRunner" /> class.
        /// </summary>
        public FrmTestRunner(IAutoTestingFacade autoTestingFacade)
        {
            _autoTestingFacade = autoTestingFacade;
            // The facade's events are wired before the controls exist. Each handler marshals to
            // the UI thread itself because RunTest raises them from a worker task.
            _autoTestingFacade.TestStarted += OnTestStarted;
            _autoTestingFacade.TestCompleted += OnTestCompleted;
            _autoTestingFacade.ScenarioCompleted += OnScenarioCompleted;
            _autoTestingFacade.ScenarioStarted += OnScenarioStarted;
            _autoTestingFacade.ScenarioFailed += OnScenarioFailed;
            _autoTestingFacade.RequestCompleted += OnRequestCompleted;
            _autoTestingFacade.RequestFailed += OnRequestFailed;
            InitializeComponent();
            _host = Utils.ReadConfigurationSetting("UrlBase");
            splitContainer1.Panel1Collapsed = true;
        }

        /// <summary>
        /// The compiler drops calls to this method in builds without DEBUG. The designer sets these
        /// buttons to Visible = false, so they only appear in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        private void ShowRunAllButton()
        {
            btnRunAll.Visible = true;
            btnBuildAllScenarios.Visible = true;
            BtnLaunchEditor.Visible = true;
        }

        #endregion Constructor

        #region Control Events

        /// <summary>
        ///     When The button browse of open file is pressed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Aguments</param>
        private void BtnOpenFileClick(object sender, EventArgs e)
        {
            if (testCaseOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                var fileList = testCaseOpenFileDialog.FileNames;
                var fileName = new StringBuilder();
                foreach (var file in fileList)
                {
                    // Each path is followed by a comma, including the last one. For example, two
                    // files display as "a.test,b.test,".
                    fileName.Append(file);
                    fileName.Append(",");
                }

                txtFileName.Text = fileName.ToString();
                // This flag tells GetScenarios and ValidateInfo which dialog to read. The most
                // recent selection, file or folder, wins.
                _isDirectory = false;
            }
        }

        /// <summary>
        ///     The Button Run click
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e</param>
        private void BtnRunTestsClick(object sender, EventArgs e)
        {
            if (ValidateInfo())
            {
                var scenarios = GetScenarios();
                if (rbIteration.Checked)
                {
                    var options = SetSequentialOptions();
                    RunTest(scenarios, options);
                }
                else if (rbTimeBased.Checked)
                {
                    var options = SetTimeBasedOptions();
                    RunTest(scenarios, options);
                }

                // RunTest returns as soon as the task is started, so this reset runs while the
                // scenarios may already be executing and reporting.
                scenarioProgressBar.Value = 0;
                txtOutput.Clear();
            }
        }

        private void EnableControls(bool enabled)
        {
            btnRunTests.Enabled = enabled;
        }

        /// <summary>
        ///     create a new instance a sequential options model
        /// </summary>
        /// <returns>a sequential options model</returns>
        private OptionsModel SetSequentialOptions()
        {
            var sequentialOptionsModel = new SequentialOptionsModel
            {
                Loops = Convert.ToInt32(numIterations.Value),
                Threads = numThreads.Enabled ? Convert.ToInt32(numThreads.Value) : 1,
                ContinueOnError = cbContinueOnError.Checked
            };

            var options = new OptionsModel { IterationModel = sequentialOptionsModel, Host = _host };
            return options;
        }

        /// <summary>
        ///     create a new instance a time based options model
        /// </summary>
        /// <returns>a time based options model</returns>
        private OptionsModel SetTimeBasedOptions()
        {
            var timeBasedOptionsModel = new TimeBasedOptionsModel
            {
                RunningTime = Convert.ToInt32(numIterations.Value),
                Threads = numThreads.Enabled ? Convert.ToInt32(numThreads.Value) : 1,
                ContinueOnError = cbContinueOnError.Checked
            };

            var options = new OptionsModel { IterationModel = timeBasedOptionsModel, Host = _host };
            return options;
        }

        /// <summary>
        ///     build a array scenario form file.
        /// </summary>
        /// <returns>A array scenario</returns>
        private string[] GetScenarios()
        {
            string[] scenarios;
            string[] scenariosPath;
            int numFiles;

            if (_isDirectory)
            {
                // This uses the same *.test recursive search as ValidateInfo. The folder is
                // searched again here, so files added or removed in between change the list.
                scenariosPath = Directory.GetFiles(testFolderBrowserDialog.SelectedPath, "*.test", SearchOption.AllDirectories);
                numFiles = scenariosPath.Length;
                scenarios = new string[scenariosPath.Length];
            }
            else
            {
                // File mode reads the dialog's FileNames, not txtFileName, so the text box is
                // display only.
                scenariosPath = testCaseOpenFileDialog.FileNames;
                numFiles = testCaseOpenFileDialog.FileNames.Length;
                scenarios = new string[numFiles];
            }

            for (var i = 0; i < numFiles; i++)
            {
                try
                {
                    // If a file cannot be read, its slot stays null and the remaining files are
                    // still read. The array handed to the facade can therefore contain nulls.
                    scenarios[i] = Utils.ReadFile(scenariosPath[i]);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            return scenarios;
        }

        /// <summary>
        ///     Check the information recorded in the control for running scenarios.
        /// </summary>
        /// <returns>a boolean</returns>
        private bool ValidateInfo()
        {
            var result = true;

            // This passes if either a file or a folder has ever been chosen in its dialog,
            // whichever source _isDirectory currently selects.
            if (string.IsNullOrEmpty(testCaseOpenFileDialog.FileName) && string.IsNullOrEmpty(testFolderBrowserDialog.SelectedPath))
            {
                MessageBox.Show(this, "You must select a test case file or directory", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
            }

            if (!rbIteration.Checked && !rbTimeBased.Checked)
            {
                MessageBox.Show(this, "You must select a execution type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
            }

            // In folder mode, the result depends only on whether the folder contains *.test files,
            // replacing the outcome of the earlier checks.
            if (_isDirectory)
            {
                result = Directory.GetFiles(testFolderBrowserDialog.SelectedPath, "*.test", SearchOption.AllDirectories).Length != 0;
                if (!result)
                {
                    MessageBox.Show(this, "The current folder does not contain any test File", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return result;
        }

        /// <summary>
        ///     Run the TEST using the Iteration Test model
        /// </summary>
        /// <param name="scenarios">a secario array</param>
        /// <param name="options">a options model</param>
        private void RunTest(string[] scenarios, OptionsModel options)
        {
            try
            {
                // RunScenario runs on a pool thread so the form stays responsive. Only exceptions
                // thrown while creating or starting the task reach this catch. Results of the run
                // come back through the facade events; exceptions from the run are reported from
                // inside the task.
                var task = new Task(() =>
                {
                    try
                    {
                        _autoTestingFacade.RunScenario(scenarios, options);
                    }
                    catch (Exception ex)
                    {
                        BeginInvoke(new Action(() =>
                        {
                            CreateErrorMessage(ex);
                            EnableControls(true);
                        }));
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                CreateErrorMessage(ex);
            }
        }

        /// <summary>
        ///     it runs all the test scenarios for all projects in the RunAllScenarios.xml file
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">A empty parameter</param>
        private void BtnRunAllClick(object sender, EventArgs e)
        {
            txtOutput.Text = string.Format("Executing All Test Scenarios ....." + Environment.NewLine);
            // The colour is set to transparent during the run, so neither the earlier green nor
            // red remains visible while projects execute.
            scenarioProgressBar.ForeColor = System.Drawing.Color.Transparent;

            try
            {
                // Every TestProject element must carry ProjectName, WebAppUrl and
                // AutoTestFilesFolder, plus a WebConfigSettings child; otherwise .Value throws. A
                // missing DSNDB or PROVIDERTYPE key yields null through FirstOrDefault instead.
                var xdoc = XDocument.Parse(Resources.Resources.RunAllScenarios);

                var projects = (
                    from project in xdoc.Descendants("TestProject")
                    select new
                    {
                        Name = project.Attribute("ProjectName").Value,
                        Host = project.Attribute("WebAppUrl").Value,
                        Folder = project.Attribute("AutoTestFilesFolder").Value,
                        ConnectionString = (from el in project.Element("WebConfigSettings").Elements()
                                            where el.Attribute("key").Value == "DSNDB"
                                            select el.Attribute("value").Value).FirstOrDefault(),
                        ProviderType = (from el in project.Element("WebConfigSettings").Elements()
                                        where el.Attribute("key").Value == "PROVIDERTYPE"
                                        select el.Attribute("value").Value).FirstOrDefault()
                    });

                foreach (var item in projects)
                {
                    var configuration = new CConfiguration(item.ProviderType, item.ConnectionString);
                    var application = ApplicationFactory.Instance.BuildApplication<AutoTestingApplication>(new AutoTestingApplicationBuilder(configuration));
                    var options = GetOptionsModel(application.AutoTestingOptions);
                    options.Host = item.Host;
                    // The path is built from the process working directory, not the executable
                    // folder. For example, Folder "A" resolves to <cwd>\Resources\Scenarios\A.
                    var autoTestFilesFolder = Path.Combine(Environment.CurrentDirectory, @"Resources\Scenarios", item.Folder);
                    // {3} is a newline and {4} a single space, so each detail line is indented by
                    // one space. Example: "Running Project P \n Host : h \n Test Files Folder :
                    // f\n".
                    string message = string.Format("Running Project {0} {3}{4}Host : {1} {3}{4}Test Files Folder : {2}{3}", item.Name, item.Host, item.Folder, Environment.NewLine, " ");
                    txtOutput.AppendText(message);
                    // Projects run synchronously on the UI thread, one after another. The first
                    // exception leaves the loop, so later projects are not run and the success
                    // text is never appended.
                    application.AutoTestingFacade.RunAllScenarios(autoTestFilesFolder, options);
                }

                txtOutput.AppendText(@"All Test Scenarios Ok");
                scenarioProgressBar.ForeColor = System.Drawing.Color.Green;
            }
            catch (Exception ex)
            {
                CreateErrorMessage(ex);
                scenarioProgressBar.ForeColor = System.Drawing.Color.Red;
            }
            finally
            {
                // This runs on both success and failure, so the bar always ends full. Its colour,
                // green or red, shows the outcome.
                scenarioProgressBar.Value = scenarioProgressBar.Maximum;
            }
        }

        private static OptionsModel GetOptionsModel(AutoTestingOptions autoTestingOptions)
        {
            // Fixed options are used for bulk runs: one loop, stop at the first error, and
            // RequestTimeout 0. The host comes from the supplied options but may be overwritten by
            // the caller.
            var sequentialOptionsModel = new SequentialOptionsModel { ContinueOnError = false, Loops = 1, RequestTimeout = 0 };
            var options = new OptionsModel { IterationModel = sequentialOptionsModel, Host = autoTestingOptions.HostUrl };
            return options;
        }

        /// <summary>
        ///     build a  message when an exception occurs.
        /// </summary>
        /// <param name="ex">a exception</param>
        private void CreateErrorMessage(Exception ex)
        {
            var message = new StringBuilder();
            message.AppendLine("PRIRENOR ENGINE ERROR");
            message.AppendLine(ex.Message);
            if (ex.InnerException != null)
            {
                message.AppendLine("Detail => " + ex.InnerException.Message);
            }

            txtOutput.AppendText(message.ToString());
        }

        #region Callback Delegates

        /// <summary>
        /// Update progress bar
        /// </summary>
        private void UpdateScenarioProgressBar()
        {
            if (scenarioProgressBar.InvokeRequired)
            {
                var d = new UpdateScenarioProgressBarHandler(UpdateScenarioProgressBar);
                // Invoke blocks the worker thread until the UI thread has run the update, so
                // progress steps are applied in the order the events were raised.
                Invoke(d);
            }
            else
            {
                // The increment is guarded so more completions than args.Iterations never push
                // Value past Maximum. A ProgressBar throws ArgumentOutOfRangeException when that
                // happens.
                if (scenarioProgressBar.Maximum >= scenarioProgressBar.Value + 1)
                {
                    scenarioProgressBar.Value += 1;
                }
            }
        }

        /// <summary>
        /// Update Progres Bar Summary
        /// </summary>
        private void SetProgressBarSummary()
        {
            if (scenarioProgressBar.InvokeRequired)
            {
                var d = new UpdateScenarioProgressBarHandler(SetProgressBarSummary);
                Invoke(d);
            }
            else
            {
                scenarioProgressBar.Value = scenarioProgressBar.Maximum;
            }
        }

        /// <summary>
        /// Control repeat checkedchange
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void RbIterationCheckedChanged(object sender, EventArgs e)
        {
            // The label and the progress bar follow the selected mode. The bar is hidden in
            // time-based mode because there is no fixed iteration count to measure against.
            lblLoopsTime.Text = rbIteration.Checked ? "Repetitions" : "Running time (min)";
            scenarioProgressBar.Visible = rbIteration.Checked;
        }

        /// <summary>
        /// control TimeBased checked change
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void RbTimeBasedCheckedChanged(object sender, EventArgs e)
        {
            lblLoopsTime.Text = rbTimeBased.Checked ? "Running time (min)" : "Repetitions";
            scenarioProgressBar.Visible = !rbTimeBased.Checked;
        }

        /// <summary>
        /// control number in text box iteration
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void NumIterationsValueChanged(object sender, EventArgs e)
        {
            // This keeps the count at 1 or more, so a run always has at least one repetition or
            // minute.
            if (numIterations.Value < 1)
            {
                numIterations.Value = 1;
            }
        }

        #endregion Callback Delegates

        /// <summary>
        /// Launch editor button click; performs no action
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void BtnLaunchEditorClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Show advanced options
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void BtnAdvancedOptionsClick(object sender, EventArgs e)
        {
            splitContainer1.Panel1Collapsed = !splitContainer1.Panel1Collapsed;
            if (!splitContainer1.Panel1Collapsed)
            {
                toolTip.SetToolTip(btnAdvancedOptions, "Hide Advanced Options");
            }
            else
            {
                toolTip.SetToolTip(btnAdvancedOptions, "Show Advanced Options");
                // Collapsing the panel resets the hidden values to 1, so options the user can no
                // longer see do not carry into the next run.
                numIterations.Value = 1;
                numThreads.Value = 1;
            }
        }

        /// <summary>
        /// Controls threads value
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void NumThreadsValueChanged(object sender, EventArgs e)
        {
            // This keeps the thread count at 1 or more. The designer leaves the minimum at zero.
            if (numThreads.Value < 1)
            {
                numThreads.Value = 1;
            }
        }

        /// <summary>
        /// controls the the Threats is Checked change
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Arguments</param>
        private void ChkThreadsCheckedChanged(object sender, EventArgs e)
        {
            numThreads.Enabled = chkThreads.Checked;
        }

        /// <summary>
        /// Build all scenarios in current project Folder
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void BtnBuildAllScenariosClick(object sender, EventArgs e)
        {
            try
            {
                // Uses the application-wide options from Launcher, with the same fixed settings as
                // the bulk run.
                var options = GetOptionsModel(Launcher.Options);
                _autoTestingFacade.BuildAllScenarios(options);
                txtOutput.Text = "Recording test successful!!";
            }
            catch (Exception ex)
            {
                CreateErrorMessage(ex);
            }
        }

        /// <summary>
        /// controls the openDir
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">The arsguments</param>
        private void BtnOpenDirClick(object sender, EventArgs e)
        {
            if (testFolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                var directories = testFolderBrowserDialog.SelectedPath;
                txtFileName.Text = directories;
                _isDirectory = true;
            }
        }

        #endregion Control Events

        #region AutoTestingFacade Event Handlers

        /// <summary>
        /// Code to be executed on start test
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the arguments</param>
        private void OnTestStarted(object sender, TestEventArgs args)
        {
            if (scenarioProgressBar.InvokeRequired)
            {
                var callBack = new TestStartedCallback(OnTestStarted);
                Invoke(callBack, this, args);
            }
            else
            {
                EnableControls(false);
                // Maximum is set from args.Iterations, so each completed scenario adds one step.
                // For example, 4 iterations fill the bar in steps of 25%.
                scenarioProgressBar.Maximum = args.Iterations;
                scenarioProgressBar.Style = ProgressBarStyle.Continuous;
                scenarioProgressBar.ForeColor = System.Drawing.Color.Green;
            }
        }

        /// <summary>
        /// Code to be executed when Complete Test
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the arguments</param>
        private void OnTestCompleted(object sender, TestEventArgs args)
        {
            // The whole form is checked here rather than a single control, because this handler
            // touches both the buttons and the progress bar.
            if (InvokeRequired)
            {
                var callBack = new TestCompletedCallback(OnTestCompleted);
                Invoke(callBack, this, args);
            }
            else
            {
                // Re-enables Run, which OnTestStarted disabled, so only one run is started from
                // this button at a time.
                EnableControls(true);
                SetProgressBarSummary();
            }
        }

        /// <summary>
        /// Code to be executed when Scenario starts
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the arguments</param>
        private void OnScenarioStarted(object sender, ScenarioEventArgs args)
        {
            if (txtOutput.InvokeRequired)
            {
                var callBack = new ScenarioStartedCallback(OnScenarioStarted);
                Invoke(callBack, this, args);
            }
            else
            {
                txtOutput.AppendText(string.Format("Scenario Started: {0}, Request Count: {1}", args.Name, args.RequestsCount));
                txtOutput.AppendText(Environment.NewLine);
            }
        }

        /// <summary>
        /// Code to be executed when Scenario end with error
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the arguments</param>
        private void OnScenarioFailed(object sender, ScenarioEventArgs args)
        {
            if (args.ExecutionType == ExecutionType.Normal)
            {
                // The exception is rethrown on whatever thread raised the event. Only
                // ExecutionType.Normal failures are rethrown; other failures are ignored here.
                throw args.Exception;
            }
        }

        /// <summary>
        /// Code to be executed when complete scenario
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The parameter</param>
        private void OnScenarioCompleted(object sender, ScenarioEventArgs args)
        {
            if (txtOutput.InvokeRequired)
            {
                var callBack = new ScenarioCompletedCallback(OnScenarioCompleted);
                // The call is marshalled through txtOutput instead of the form. Both belong to the
                // same UI thread.
                txtOutput.Invoke(callBack, this, args);
            }
            else
            {
                // An IdCase of 0 or an empty RadNumber is shown as UNDEFINED.
                txtOutput.AppendText(string.Format("Scenario Completed: {0} IdCase: {1} CaseNumber: {2}", args.Name, args.IdCase == 0 ? "UNDEFINED" : args.IdCase.ToString(), string.IsNullOrEmpty(args.RadNumber) ? "UNDEFINED" : args.RadNumber));
                txtOutput.AppendText(Environment.NewLine);
                UpdateScenarioProgressBar();
            }
        }

        /// <summary>
        /// Code to be executed when complete request test
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The parameter</param>
        private void OnRequestCompleted(object sender, RequestEventArgs args)
        {
        }

        /// <summary>
        /// Code to be executed when Request Test Fail
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The parameter</param>
        private void OnRequestFailed(object sender, RequestEventArgs args)
        {
            if (txtOutput.InvokeRequired)
            {
                var callBack = new RequestFailedCallback(OnRequestFailed);
                Invoke(callBack, this, args);
            }
            else
            {
                txtOutput.AppendText("ERROR");
                txtOutput.AppendText(Environment.NewLine);
                txtOutput.AppendText(string.Format("{0}", args.Error));
                txtOutput.AppendText(Environment.NewLine);
                // A RequestCount of 0 is shown as UNDEFINED. The bar turns red, and OnTestStarted
                // sets it back to green when the next run begins.
                txtOutput.AppendText(string.Format("Request Number: {0}", args.RequestCount == 0 ? "UNDEFINED" : args.RequestCount.ToString()));
                txtOutput.AppendText(Environment.NewLine);
                scenarioProgressBar.ForeColor = System.Drawing.Color.Red;
            }
        }

        #endregion AutoTestingFacade

        #region Delegates

        /// <summary>
        /// Callback for a completed request
        /// </summary>
        private delegate void RequestCompletedCallback(object sender, RequestEventArgs e);

        /// <summary>
        /// Callback for a failed request
        /// </summary>
        private delegate void RequestFailedCallback(object sender, RequestEventArgs e);

        /// <summary>
        /// Callback for a completed scenario
        /// </summary>
        private delegate void ScenarioCompletedCallback(object sender, ScenarioEventArgs e);

        /// <summary>
        /// Callback for a failed scenario
        /// </summary>
        private delegate void ScenarioFailedCallback(object sender, ScenarioEventArgs e);

        /// <summary>
        /// Callback for a started scenario
        /// </summary>
        private delegate void ScenarioStartedCallback(object sender, ScenarioEventArgs e);

        /// <summary>
        /// Callback for a completed test
        /// </summary>
        private delegate void TestCompletedCallback(object sender, TestEventArgs e);

        /// <summary>
        /// Callback for a started test
        /// </summary>
        private delegate void TestStartedCallback(object sender, TestEventArgs e);

        #endregion Delegates
    }
}

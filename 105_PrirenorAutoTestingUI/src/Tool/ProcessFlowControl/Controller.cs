/*
 * Coordinates the test tool's presenters with the test-running facade. The constructor subscribes
 * to presenter and facade events, and the handlers keep the selected scenario, advanced options
 * and host in fields. The public methods run, build, record or save scenarios from that state.
 * Because presenter events fill _scenarioSelectedContent and _advancedOptions, a selection and an
 * options change must happen before RunSelected, RunTest or SaveScenario can use them. Facade
 * progress events become lines in the messages presenter and are forwarded as TestStarted and
 * TestCompleted, while failures go both to messages and to OnError.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Prirenor.AutoTesting.Scenario;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.UI.Resources;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.Presenter;
using Prirenor.AutoTesting.UI.RecorderService;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.DependencyInjection.Applications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace Prirenor.AutoTesting.UI.Tool.ProcessFlowControl
{
    /// <summary>
    /// This class is the Controller of the application
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class Controller : IController
    {
        private readonly IAdvancedOptionsPresenter _advancedOptionsPresenter;
        private readonly IAutoTestingFacade _autoTestingFacade;
        private readonly IDataAssertPresenter _dataAssertPresenter;
        private readonly IMessagesPresenter _messagesPresenter;
        private readonly IScenarioListPresenter _scenarioListPresenter;
        private readonly IServiceLauncher _serviceLauncher;
        private readonly ISummaryPresenter _summaryPresenter;
        private readonly ITasksListPresenter _tasksListPresenter;
        /// <summary>
        /// Execution options passed to the facade by RunTest and BuildAllScenarios; only
        /// AdvancedOptionsChanged assigns it, so it stays null until that event has been raised at
        /// least once.
        /// </summary>
        private OptionsModel _advancedOptions;
        /// <summary>
        /// JSON text of the current selection, set by UpdateInfo only when the selection passed
        /// validation; RunSelected, CreateScenarioBase and SaveScenario read it.
        /// </summary>
        private string _scenarioSelectedContent;
        /// <summary>
        /// The dictionary given to OnScenariosListChanged, held by reference rather than copied, so
        /// later changes by the caller show up in RunScenarios.
        /// </summary>
        private Dictionary<string, string> _scenarios;
        private readonly AutoTestingOptions _options;
        /// <summary>
        /// Cleared by the two invalid-scenario handlers and reset to true at the start of
        /// UpdateInfo, which reads it after the summary presenter has processed the new content.
        /// </summary>
        private bool _validScenario = true;

        /// <summary>
        /// Connstructor
        /// </summary>
        public Controller(
            AutoTestingApplication application,
            IAutoTestingFacade autoTestingFacade,
            IScenarioListPresenter listPresenter,
            IMessagesPresenter messagesPresenter,
            ISummaryPresenter summaryPresenter,
            IDataAssertPresenter dataAssertPresenter,
            IAdvancedOptionsPresenter advancedOptionsPresenter,
            ITasksListPresenter tasksListPresenter,
            IServiceLauncher serviceLauncher)
        {
            _serviceLauncher = serviceLauncher;
            _options = application.AutoTestingOptions;
            _messagesPresenter = messagesPresenter;
            _autoTestingFacade = autoTestingFacade;
            _advancedOptionsPresenter = advancedOptionsPresenter;
            _dataAssertPresenter = dataAssertPresenter;
            _summaryPresenter = summaryPresenter;
            _scenarioListPresenter = listPresenter;
            _tasksListPresenter = tasksListPresenter;
            _scenarioListPresenter.ScenarioChanged += UpdateInfo;
            _advancedOptionsPresenter.AdvancedOptionsChanged += AdvancedOptionsChanged;
            _serviceLauncher.OnServiceResponse +=ServiceLauncherOnOnServiceResponse;
            _summaryPresenter.InvalidScenarioVersionSelected += InvalidScenarioVersionSelected;
            _summaryPresenter.InvalidScenarioSelected += InvalidScenarioSelected;
            _summaryPresenter.HostUpdated += HostUpdated;
            _autoTestingFacade.TestStarted += OnTestStarted;
            _autoTestingFacade.TestCompleted += OnTestCompleted;
            _autoTestingFacade.ScenarioCompleted += OnScenarioCompleted;
            _autoTestingFacade.ScenarioStarted += OnScenarioStarted;
            _autoTestingFacade.ScenarioFailed += OnScenarioFailed;
            _autoTestingFacade.RequestCompleted += OnRequestCompleted;
            _autoTestingFacade.RequestFailed += OnRequestFailed;
            // Runs last, after every subscription, so an AdvancedOptionsChanged raised while the
            // view is filled from its model already reaches this controller and sets
            // _advancedOptions.
            advancedOptionsPresenter.UpdateViewWithModel();
        }

        /// <summary>
        /// Get Autotesting options
        /// </summary>
        public AutoTestingOptions Options
        {
            get
            {
                return _options;
            }
        }

        /// <summary>
        /// This event is triggered when a invalid scenario version is selected
        /// </summary>
        private void InvalidScenarioVersionSelected(object sender, InvalidScenarioVersionEventArgs e)
        {
            // If this handler runs during UpdateInfo's call to the summary presenter, the cleared
            // flag stops UpdateInfo from forwarding the content or storing it as the selection.
            _validScenario = false;
            var message = string.Format("The version ({0}) of the scenario ({1}) is not supported. The supported versions are {2}.", e.ScenarioVersion, e.ScenarioName, e.SupportedVersions);
            _messagesPresenter.AddMessage(message);
            if (OnError != null)
            {
                OnError(this, new ControllerErrorEventArgs(message));
            }
        }

        /// <summary>
        /// This event is triggered when a invalid scenario is selected
        /// </summary>
        private void InvalidScenarioSelected(object sender, InvalidScenarioEventArgs e)
        {
            // Plays the same role as in the version handler: a false flag keeps UpdateInfo from
            // passing on the rejected content.
            _validScenario = false;
            var message = string.Format("The selected scenario is invalid. InvalidParameter: {0}.", e.InvalidParameter);
            _messagesPresenter.AddMessage(message);
            if (OnError != null)
            {
                OnError(this, new ControllerErrorEventArgs(message));
            }
        }

        /// <summary>
        /// When the user changes the host in the Summary tab is necessary to update in the autotesting options
        /// </summary>
        private void HostUpdated(object sender, StringEventArgs args)
        {
            // The options come from the application given to the constructor; when it had none,
            // host edits from the Summary tab are ignored.
            if (_options == null)
            {
                return;
            }
            // Writing into the shared options object means later reads of Options.HostUrl see the
            // edited host, such as in the next UpdateInfo or in LaunchRecorder.
            _options.HostUrl = args.Parameter;
        }

        /// <summary>
        /// This event is fired when the process recorder sends a response
        /// </summary>
        private void ServiceLauncherOnOnServiceResponse(object sender, RecorderEventArgs e)
        {
            _messagesPresenter.AddMessage(e.Message);
        }

        /// <summary>
        /// This event is raised when an error occurs
        /// </summary>
        public event EventHandler<ControllerErrorEventArgs> OnError;

        /// <summary>
        /// Trigger when a scenario is selected
        /// </summary>
        private void UpdateInfo(object sender, ScenarioChangedEventArgs e)
        {
            // Assume the new selection is valid; the summary presenter call below may clear the
            // flag through InvalidScenarioSelected or InvalidScenarioVersionSelected.
            _validScenario = true;
            _summaryPresenter.OnScenarioChanged(e.ScenarioContent);
            // After the summary loads the scenario, the host from Options is pushed back to it, so
            // the host shown stays the one held in the options.
            _summaryPresenter.UpdateHost(Options.HostUrl);
            // When the flag has been cleared, the data-assert and task presenters keep their
            // previous content and _scenarioSelectedContent still holds the last valid selection.
            if (_validScenario)
            {
                _dataAssertPresenter.OnScenarioChanged(e.ScenarioContent);
                _tasksListPresenter.OnScenarioChanged(e.ScenarioContent);
                _scenarioSelectedContent = e.ScenarioContent;
            }
        }

        /// <summary>
        /// Trigger when the user changes the advanced options
        /// </summary>
        private void AdvancedOptionsChanged(object sender, AdvancedOptionsEventArgs e)
        {
            IterationModel iteration;

            // The single Iterations value means a loop count in sequential mode and a running time
            // in time-based mode; for example, Iterations 5 becomes Loops 5 or RunningTime 5.
            if (e.IsSequential)
            {
                iteration = new SequentialOptionsModel
                {
                    ContinueOnError = e.ContinueOnError,
                    Loops = e.Iterations,
                    Threads = e.Threads,
                    RequestTimeout = e.Timeout
                };
            }
            else
            {
                iteration = new TimeBasedOptionsModel
                                {
                                    ContinueOnError = e.ContinueOnError,
                                    RunningTime = e.Iterations,
                                    Threads = e.Threads,
                                    RequestTimeout = e.Timeout
                                };
            }

            // Each event builds a new model that replaces the previous one; the log folders come
            // from the application options, not from the event.
            _advancedOptions = new OptionsModel
                                   {
                                       Host = e.Host,
                                       FolderForExecutionLog = _options.FolderForExecutionLog,
                                       FolderForRecordingLog = _options.FolderForRecordingLog,
                                       IterationModel = iteration,
                                   };

            _summaryPresenter.UpdateHost(e.Host);
            if (e.DatabaseInfoChanged)
            {
                // A changed provider or connection string is applied by restarting the application
                // as a Windows app with the new database settings, not by reconfiguring this
                // instance.
                Launcher.RestartApplication(ApplicationType.Windows, e.Provider, e.ConnectionString);
            }
        }

        #region Private methods and functions

        /// <summary>
        /// Method to run the given test scenarios
        /// </summary>
        private void RunTest(string[] scenarios)
        {
            //Clears old messages if any
            _messagesPresenter.ClearMessages();

            // The task below reads _advancedOptions, which only AdvancedOptionsChanged assigns, so
            // the run uses current settings only if the options presenter has raised that event.
            _advancedOptionsPresenter.SetAdvancedOptions();

            var task = new Task(() =>
                                      {
                                          try
                                          {
                                              _autoTestingFacade.RunScenario(scenarios, _advancedOptions);
                                          }
                                          catch (Exception ex)
                                          {
                                              // A run that throws is reported as a message and
                                              // through OnError, and TestCompleted is also raised
                                              // here so listeners get an end-of-run signal for a
                                              // run that ended by an exception.
                                              _messagesPresenter.AddMessage(ex.Message);
                                              if (OnError != null)
                                              {
                                                  OnError(this, new ControllerErrorEventArgs(ex.Message));
                                              }
                                              if (TestCompleted != null)
                                              {
                                                  TestCompleted(this, EventArgs.Empty);
                                              }
                                          }
                                      });

            // In console mode the task runs on the calling thread and RunTest returns only after
            // the run ends; otherwise the task runs on the thread pool and RunTest returns at
            // once.
            if (Launcher.ApplicationType == ApplicationType.Console)
            {
                task.RunSynchronously();
            }
            else
            {
                task.Start();
            }
        }

        /// <summary>
        /// Gets the run all xml document
        /// </summary>
        private XDocument GetRunAllXmlDocument()
        {
            // The file is looked up under the process's current directory, so the result depends
            // on the directory the tool was started from.
            var path = Path.Combine(Environment.CurrentDirectory, "Resources", "RunAllScenarios.xml");
            try
            {
                return XDocument.Parse(Utils.ReadFile(path));
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed XML, is logged with the path
                // and error and falls back to the embedded copy of the document; a failure to
                // parse that copy is not caught here.
                var logMessage = string.Format("Error trying to read the xml file ({0}). Error: {1}", path, ex.Message);
                _messagesPresenter.AddMessage(logMessage);
                _messagesPresenter.AddMessage("Running default configuration instead.");
                return XDocument.Parse(Resources.Resources.RunAllScenarios);
            }
        }

        /// <summary>
        /// Builds the fixed options used for each project in RunAllScenarios: one sequential loop,
        /// stop on the first error and request timeout 0. The host comes from the given options,
        /// and the caller then overwrites it with the project's URL. Threads and log folders stay
        /// at their defaults.
        /// </summary>
        private static OptionsModel GetOptionsModel(AutoTestingOptions autoTestingOptions)
        {
            var sequential = new SequentialOptionsModel
                                 {
                                     ContinueOnError = false,
                                     Loops = 1,
                                     RequestTimeout = 0
                                 };

            var advanced = new OptionsModel
                               {
                                   IterationModel = sequential,
                                   Host = autoTestingOptions.HostUrl
                               };
            return advanced;
        }

        /// <summary>
        /// Executes when the test execution starts
        /// </summary>
        private void OnTestStarted(object sender, TestEventArgs args)
        {
            _messagesPresenter.AddMessage("TEST RUN STARTED");
            if (TestStarted != null)
            {
                TestStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Executes when the test execution completes
        /// </summary>
        private void OnTestCompleted(object sender, TestEventArgs args)
        {
            _messagesPresenter.AddMessage("TEST RUN FINISHED");
            if (TestCompleted != null)
            {
                TestCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Executes when the scenario run starts
        /// </summary>
        private void OnScenarioStarted(object sender, ScenarioEventArgs args)
        {
            // Example: a scenario named "Login" of type Process with 3 requests gives "Scenario
            // Started: Login, Type: Process, Request Count: 3".
            var message = string.Format("Scenario Started: {0}, Type: {1}, Request Count: {2}", args.Name, args.Type, args.RequestsCount);
            _messagesPresenter.AddMessage(message);
        }

        /// <summary>
        /// Executes when the scenario execution fails
        /// </summary>
        private void OnScenarioFailed(object sender, ScenarioEventArgs args)
        {
            // For normal executions the failure is thrown back to whoever raised the event instead
            // of being logged; for any other execution type the error is only added to the message
            // list.
            if (args.ExecutionType == ExecutionType.Normal)
            {
                throw new Exception(args.Error);
            }

            _messagesPresenter.AddMessage(args.Error);
        }

        /// <summary>
        /// Executes when the scenario execution completes
        /// </summary>
        private void OnScenarioCompleted(object sender, ScenarioEventArgs args)
        {
            // Only process scenarios report case details; for other types the format string is
            // empty, the arguments are ignored and Trim removes the trailing space.
            var caseInfo = args.Type == ScenarioType.Process ? "IdCase: {0} CaseNumber: {1}" : "";
            // Example: a Process scenario "Login" with IdCase 0 and an empty RadNumber logs
            // "Scenario Completed: Login IdCase: UNDEFINED CaseNumber: UNDEFINED"; a nonzero
            // IdCase such as 42 is written using the invariant culture.
            var info = string.Format(caseInfo, args.IdCase == 0 ? "UNDEFINED" : args.IdCase.ToString(CultureInfo.InvariantCulture), string.IsNullOrEmpty(args.RadNumber) ? "UNDEFINED" : args.RadNumber);
            var message = string.Format("Scenario Completed: {0} {1}", args.Name, info).Trim();
            _messagesPresenter.AddMessage(message);
        }

        /// <summary>
        /// Executes when the request execution completes
        /// </summary>
        private void OnRequestCompleted(object sender, RequestEventArgs args)
        {
        }

        /// <summary>
        /// Executes when the request execution fails
        /// </summary>
        private void OnRequestFailed(object sender, RequestEventArgs args)
        {
        }

        private string GetFileName()
        {
            // Stays null when the user cancels the dialog, and SaveScenario then skips writing.
            string fileName = null;
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = Prirenor.AutoTesting.Resources.Strings.savefiledialog_filter_testfiles;
                sfd.RestoreDirectory = true;

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    fileName = sfd.FileName;
                }
            }

            return fileName;
        }

        private JObject CreateScenarioBase()
        {
            // Parsing throws when no scenario has been stored yet; SaveScenario catches that
            // exception and reports it.
            var scenarioContent = JObject.Parse(_scenarioSelectedContent);

            // Only name, version and type are copied from the selected scenario; Value<string>
            // gives null for a missing key, which is written as a JSON null.
            var jsonObject = new JObject
                                 {
                                     { "name", scenarioContent.Value<string>("name") },
                                     { "version", scenarioContent.Value<string>("version") },
                                     { "type", scenarioContent.Value<string>("type") }
                                 };

            return jsonObject;
        }

        private void SaveFile(string fileName, string fileContent)
        {
            try
            {
                // Passing false makes the writer overwrite an existing file instead of appending
                // to it, and WriteLine adds a line break after the JSON.
                using (var sw = new StreamWriter(fileName, false))
                {
                    sw.WriteLine(fileContent);
                }

                _messagesPresenter.AddMessage("Test Scenario File Saved !");
            }
            catch(Exception exception)
            {
                // On failure OnError is raised here and a new exception wrapping the original is
                // thrown, so SaveScenario's catch also logs the message and raises OnError again.
                if (OnError != null)
                {
                    OnError(this, new ControllerErrorEventArgs("Error when saving scenario. Error: {0}" + exception.Message));
                }
                throw new Exception("Error when saving scenario. Error: {0}" + exception.Message, exception);
                
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Method to run a selected scenarios
        /// </summary>
        public void RunScenarios()
        {
            // A null or empty dictionary is rejected before any messages are cleared or options
            // refreshed.
            if (_scenarios == null || _scenarios.Count == 0)
            {
                throw new Exception("There isn't any scenario to run");
            }

            RunTest(_scenarios.Values.ToArray());
        }

        /// <summary>
        /// Method to run a selected scenario
        /// </summary>
        public void RunSelected()
        {
            // The array is built before the null check, but nothing runs unless UpdateInfo has
            // stored a selection.
            var selectedScenario = new[] { _scenarioSelectedContent };
            if (_scenarioSelectedContent == null)
            {
                throw new Exception("There isn't any scenario selected");
            }
            RunTest(selectedScenario);
        }

        /// <summary>
        /// Method to build all scenarios
        /// </summary>
        public void BuildAllScenarios()
        {
            _messagesPresenter.AddMessage("Building Scenarios...");
            // Runs synchronously on the caller's thread with the current _advancedOptions, unlike
            // RunTest.
            _autoTestingFacade.BuildAllScenarios(_advancedOptions);
            _messagesPresenter.AddMessage("Scenarios Built !!");
        }

        /// <summary>
        /// Runs all scenarios
        /// </summary>
        public void RunAllScenarios()
        {
            _messagesPresenter.AddMessage("Running all test scenarios!!");

            var document = GetRunAllXmlDocument();
            // The query is deferred and is evaluated by the foreach below. Projects with no Active
            // attribute, or with Active equal to "true" in any letter case, are included; for
            // example, Active="False" skips a project.
            var execInfo = from project in document.Descendants("TestProject")
                           let activeAttribute = project.Attribute("Active")
                           where activeAttribute == null || bool.TrueString.Equals(activeAttribute.Value, StringComparison.InvariantCultureIgnoreCase)
                           let webConfigElements = project.Element("WebConfigSettings").Elements()
                           select new
                                                 {
                                                     // Each included project must have ProjectName,
                                                     // WebAppUrl and AutoTestFilesFolder attributes and a
                                                     // WebConfigSettings element, because their values
                                                     // are read without null checks; the DSNDB and
                                                     // PROVIDERTYPE entries become null when absent.
                                                     Name = project.Attribute("ProjectName").Value,
                                                     Host = project.Attribute("WebAppUrl").Value,
                                                     Folder = project.Attribute("AutoTestFilesFolder").Value,
                                                     ConnectionString = (from el in webConfigElements where el.Attribute("key").Value == "DSNDB" select el.Attribute("value").Value).FirstOrDefault(),
                                                     ProviderType = (from el in webConfigElements where el.Attribute("key").Value == "PROVIDERTYPE" select el.Attribute("value").Value).FirstOrDefault()
                                                 };

            foreach (var info in execInfo)
            {
                // Each project gets its own configuration and application built from its own
                // database settings, and its scenarios run through that application's facade
                // rather than _autoTestingFacade.
                var cf = new Vision.DA.CConfiguration(info.ProviderType, info.ConnectionString);
                var builder = new AutoTestingApplicationBuilder(cf);
                var application = ApplicationFactory.Instance.BuildApplication<AutoTestingApplication>(builder);
                var executionOptions = GetOptionsModel(application.AutoTestingOptions);

                executionOptions.Host = info.Host;

                var validatedScenario = Path.Combine(Environment.CurrentDirectory, @"Resources\Scenarios", info.Folder);
                // Index 3 is a newline and index 4 is two spaces, so the Host and Test Files
                // Folder lines appear indented below the project line.
                var logMessage = string.Format("Running Project {0} {3}{4}Host : {1} {3}{4}Test Files Folder : {2}{3}", info.Name, info.Host, info.Folder, Environment.NewLine, "  ");
                _messagesPresenter.AddMessage(logMessage);

                // Projects are handled one after another in document order.
                application.AutoTestingFacade.RunAllScenarios(validatedScenario, executionOptions);
            }
        }

        /// <summary>
        /// This method is triggered when the scenario list change
        /// </summary>
        public void OnScenariosListChanged(Dictionary<string, string> scenarios)
        {
            _scenarios = scenarios;
            _scenarioListPresenter.OnScenariosChanged(scenarios);
        }

        /// <summary>
        /// Launches the Process Flow Recorder
        /// </summary>
        public void LaunchRecorder()
        {
            _messagesPresenter.ClearMessages();
            // The recorder gets the same options object this controller edits, so a host changed
            // in the Summary tab is included.
            _serviceLauncher.Options = Options;
            var task = new Task(() =>
            {
                _serviceLauncher.LaunchRecorder();
            });
            // Unlike RunTest, the recorder always runs on the thread pool, even in console mode;
            // its output arrives through OnServiceResponse.
            task.Start();
        }

        /// <summary>
        /// Starts the process to save the scenario with data to validate and tasks to run
        /// </summary>
        public void SaveScenario()
        {
            try
            {
                // The dialog is shown before the scenario is assembled, so after a cancelled
                // dialog the JSON is still built but nothing is written.
                var filePath = GetFileName();
                var scenario = CreateScenarioBase();

                // The task list's requests and the data-assert exclusions are added under the
                // "requests" and "exclusions" keys, after name, version and type.
                var requestsWithSorting = _tasksListPresenter.GetRequestsWithUsers(_scenarioSelectedContent);
                var dataAssertExclusions = _dataAssertPresenter.GetDataAssertExclusions();

                scenario.Add("requests", requestsWithSorting);
                scenario.Add("exclusions", dataAssertExclusions);

                if (!string.IsNullOrEmpty(filePath))
                {
                    SaveFile(filePath, scenario.ToString(Formatting.None));
                }
            }
            catch (Exception ex)
            {
                _messagesPresenter.AddMessage(ex.Message);

                if (OnError != null)
                {
                    OnError(this, new ControllerErrorEventArgs(ex.Message));
                }
            }
        }

        /// <summary>
        /// The event is raised when a test run starts
        /// </summary>
        public event EventHandler TestStarted;

        /// <summary>
        /// The event is raised when a test run finishes
        /// </summary>
        public event EventHandler TestCompleted;

        #endregion
    }
}

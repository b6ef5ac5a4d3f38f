/*
 * Starts the program. Main hands the command line to ArgsParser and prints help if parsing fails.
 * Otherwise it passes the options to Launch, which stores them in the static Options and, by mode,
 * starts the Windows UI, the recorder, the console view, a fixed scenario run or the info text.
 * BuildApplication builds the static Application from those stored options, so Options must be set
 * before it runs. In DEBUG builds WaitForCommand then reads one more command line and launches it
 * the same way.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.UI.ConsoleTestRunner;
using Prirenor.AutoTesting.UI.RecorderService;
using PrireNor.Commons.DependencyInjection.Applications;

using Vision.DA;

namespace Prirenor.AutoTesting.UI
{
    /// <summary>
    ///     Launches the application
    /// </summary>
    public class Launcher
    {
        /// <summary>
        /// Replaced each time an application is built, so after RestartApplication it refers to the
        /// new instance.
        /// </summary>
        internal static AutoTestingApplication Application;
        internal static ApplicationType ApplicationType;

        /// <summary>
        /// Shared by the launch paths; BuildApplication, LaunchRecorder, RestartApplication and
        /// RunAutoTestingTask read it.
        /// </summary>
        internal static AutoTestingOptions Options { get; set; }

        [STAThread]
        private static void Main(string[] args)
        {
            var parser = new ArgsParser();
            var input = parser.Load(args);
            // IsValid is true only when Load returned options, so input is non-null after this
            // check.
            if (!parser.IsValid)
            {
                // The parser's FailureReason is not printed on this path, only the help text.
                ShowHelp();
                return;
            }

            Launch(input);
            WaitForCommand();
        }

        /// <summary>
        ///     Shows the information regarding this application
        /// </summary>
        private static void ShowAppInfo()
        {
            Console.WriteLine(Resources.Resources.AppInfo);
            Console.WriteLine();
        }

        /// <summary>
        ///     Shows the help regarding this application
        /// </summary>
        private static void ShowHelp()
        {
            Console.WriteLine(Resources.Resources.HelpText);
            Console.WriteLine();
        }

        /// <summary>  
        ///     Launches the application.
        /// </summary>
        /// <param name="args">The application arguments.</param>
        private static void Launch(string[] args)
        {
            // Dispatches on the raw first argument rather than on parsed options, using keywords
            // such as "/REC" that differ from the StartMode names.
            var firstArg = string.Empty;
            if (args.Length > 0)
            {
                firstArg = args[0];
            }

            // Check if there is a default parameter
            switch (firstArg.ToUpperInvariant())
            {
                case "/WIN":
                    LaunchWinApp();
                    break;
                case "/REC":
                    LaunchRecorder();
                    break;
                case "/CONSOLE":
                    // The whole raw array goes to the console view, and the application is built
                    // with a default CConfiguration instead of the stored options.
                    LaunchConsole(args);
                    break;
                case "/EXIT":
                    break;
                case "/?":
                    ShowAppInfo();
                    break;
                default:
                    ShowInvalidOptionMessage(firstArg);
                    break;
            }
        }

        private static void Launch(AutoTestingOptions input)
        {
            // WaitForCommand passes the parser's null result when a line fails to parse, so that
            // case stops here.
            if (input == null) return;

            // Stored before the dispatch because the builds below read the options through
            // BuildApplication.
            Options = input;

            switch (input.Mode)
            {
                case AutoTestingOptions.StartMode.Win:
                    LaunchWinApp();
                    break;
                case AutoTestingOptions.StartMode.Recorder:
                    LaunchRecorder();
                    break;
                case AutoTestingOptions.StartMode.Console:
                    LaunchConsole();
                    break;
                case AutoTestingOptions.StartMode.TestRunAutoTestingTask:
                    TestRunAutoTestingTask(input);
                    break;
                case AutoTestingOptions.StartMode.ShowTopic:
                    ShowAppInfo();
                    break;
                case AutoTestingOptions.StartMode.Exit:
                    break;
                default:
                    // Reached for NotSet, e.g. the text "notset" parses as a mode and then prints
                    // "The option NotSet is not valid."
                    ShowInvalidOptionMessage(input.Mode.ToString());
                    break;
            }
        }

        /// <summary>
        ///     Waits for user commands before exiting
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void WaitForCommand()
        {
            // Reads one line only; an empty line ends the program without a second launch.
            var input = Console.ReadLine();
            if (!string.IsNullOrEmpty(input))
            {
                var args = Utils.ParseArguments(input);

                var parser = new ArgsParser();
                var options = parser.Load(args);
                if (!parser.IsValid)
                {
                    // Launch below still runs but returns at once, because options is null here.
                    ShowInvalidCustomMessage(parser.FailureReason);
                }

                Launch(options);
            }
        }

        private static void ShowInvalidCustomMessage(string command)
        {
            Console.WriteLine("{0}{1}{1}Use /? for a list of valid options",
                command, Environment.NewLine);
        }

        private static void ShowInvalidOptionMessage(string command)
        {
            Console.WriteLine("The option {0} is not valid.{1}{1}Use /? for a list of valid options",
                command, Environment.NewLine);
        }

        /// <summary>
        ///     Launches console application
        /// </summary>
        private static void LaunchConsole(string[] args)
        {
            ApplicationType = ApplicationType.Console;
            var configuration = new CConfiguration();
			
			Application = ApplicationFactory.Instance.BuildApplication<AutoTestingApplication>
				(new AutoTestingApplicationBuilder(configuration));

            Application.ConsoleView.Run(args);
        }

        private static void LaunchConsole()
        {
            BuildApplication(ApplicationType.Console);
            Application.ConsoleView.Run(Options);
        }

        /// <summary>
        ///     Launches Windows application
        /// </summary>
        private static void LaunchWinApp()
        {
            // WinForms requires this call before the first window is created, so it comes before
            // the build that creates MainView.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            BuildApplication(ApplicationType.Windows);
            NativeMethods.FreeConsole();
            // Blocks until the main window closes, so WaitForCommand runs only after that.
            System.Windows.Forms.Application.Run(Application.MainWindow);
        }

        /// <summary>
        ///     Launches recorder
        /// </summary>
        private static void LaunchRecorder()
        {
            // The recorder uses the console application type and gets the stored options directly.
            BuildApplication(ApplicationType.Console);
            var launcher = new ServiceLauncher {Options = Options};
            launcher.LaunchRecorder();
        }

        public static void RestartApplication(ApplicationType type, string provider, string connectionString)
        {
            // Expects Options to have been set by an earlier launch; the new provider and
            // connection string stay in Options for later builds.
            Options.Provider = provider;
            Options.ConnectionString = connectionString;
            BuildApplication(type);
        }

        private static void BuildApplication(ApplicationType type)
        {
            ApplicationType = type;
            // The configuration is derived from the stored options alone, so changes made to
            // Options before this call take effect here.
            var configuration = Utils.GetConfiguration(Options);
            var builder = new AutoTestingApplicationBuilder(configuration);
            Application =
                ApplicationFactory.Instance.BuildApplication<AutoTestingApplication>(builder);
        }

        private static void TestRunAutoTestingTask(AutoTestingOptions options)
        {
            // Runs the scenarios of a fixed folder under Resources\Scenarios, using the host,
            // provider and connection string of the parsed options.
            RunAutoTestingTask(options.HostUrl, options.Provider, options.ConnectionString, @"Resources\Scenarios\ProcessCentral");
        }

        /// <summary>
        ///     Runs the auto testing task.
        /// </summary>
        public static void RunAutoTestingTask(string host, string provider, string connectionString, string projectName)
        {
            // Can be called without Main having run, so it creates its own options when none
            // exist; existing options, including their log folders, are kept.
            if (Options == null)
            {
                Options = new AutoTestingOptions
                            {
                                Action = AutoTestingOptions.StartAction.BuildSelected,
                                Mode = AutoTestingOptions.StartMode.Console,
                                Provider = provider,
                                ConnectionString = connectionString,
                                HostUrl = host,
                                FolderForExecutionLog = Utils.ReadConfigurationSetting("AutoTesting.Log.FolderForExecution"),
                                FolderForRecordingLog = Utils.ReadConfigurationSetting("AutoTesting.Log.FolderForRecording")
                            };
            }

            // The configuration comes from the parameters, not from Options, so the provider and
            // connection string passed in take effect even when Options holds others.
            var Configuration = new CConfiguration(provider, connectionString);

			Application = ApplicationFactory.Instance
                .BuildApplication<AutoTestingApplication>(new AutoTestingApplicationBuilder(Configuration));

            // One loop that stops at the first error; in the milliseconds that TestRunner uses for
            // RequestTimeout, 300000 is 300 seconds.
            var optionsModel = new SequentialOptionsModel {ContinueOnError = false, Loops = 1, RequestTimeout = 300000};
            var options = new OptionsModel
                              {IterationModel =
                                   optionsModel,
                                   Host = host,
                                   FolderForExecutionLog = Options.FolderForExecutionLog,
                                   FolderForRecordingLog = Options.FolderForRecordingLog
                              };

            // projectName is passed as the scenario path, e.g. the relative folder given by
            // TestRunAutoTestingTask.
            Application.AutoTestingFacade.RunAllScenarios(projectName, options);
        }
    }
}

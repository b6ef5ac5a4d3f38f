using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.ProcessFlowControl;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    /// <summary>
    /// A implementation of the console based tool
    /// </summary>
    public class ConsoleMainView
    {
        /// <summary>
        /// the reference to the manager controller
        /// </summary>
        private readonly IController _controller;

        /// <summary>
        /// the reference to advanced options view
        /// </summary>
        private readonly IAdvancedOptionsView _advancedOptionsView;

        // The path to the test file or the folder containing them
        private string _path;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsoleMainView" /> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="advancedOptionsViewFactory">The factory of advanced options view</param>
        public ConsoleMainView(IController controller, IAdvancedOptionsViewFactory advancedOptionsViewFactory)
        {
            // The controller reports errors through OnError, and this view only prints them.
            _controller = controller;
            // The advanced options instance is picked by the launcher's application type, so in
            // console mode it is ConsoleAdvancedOptionsView.
            _advancedOptionsView = advancedOptionsViewFactory.GetInstance(Launcher.ApplicationType);
            _controller.OnError += ControllerError;
        }

        /// <summary>
        /// Runs the tool with the specified arguments
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void Run(string[] args)
        {
            // Any exception, including parse errors, is printed as its message only, and Run
            // returns normally instead of rethrowing.
            try
            {
                // args[0] is skipped and args[1] is the path or command, so with fewer than two
                // arguments nothing runs and nothing is printed.
                if (args.Length > 1)
                {
                    ParseParameters(args);
                    // "/BUILDALL" and "/ALL" are matched without regard to case, and any other
                    // value is treated as a file or folder path.
                    switch (_path.ToUpperInvariant())
                    {
                        case "/BUILDALL":
                            // BuildAllScenarios is marked Conditional("DEBUG"), so in release
                            // builds this call is removed and /BUILDALL does nothing.
                            BuildAllScenarios();
                            break;
                        case "/ALL":
                            RunAllScenarios();
                            break;
                        default:
                            RunTest();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Runs the tool with the specified arguments
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void Run(AutoTestingOptions args)
        {
            try
            {
                // Options are loaded before the action is chosen, so every action runs with these
                // settings.
                LoadParameters(args);
                switch (args.Action)
                {
                    case AutoTestingOptions.StartAction.RunAll:
                        RunAllScenarios();
                        break;
                    case AutoTestingOptions.StartAction.BuildAll:
                        BuildAllScenarios();
                        break;
                    default:
                        RunTest();
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Builds all the scenarios in the scenario folder
        /// </summary>
        [Conditional("DEBUG")]
        private void BuildAllScenarios()
        {
            _controller.BuildAllScenarios();
        }

        /// <summary>
        /// Runs all scenarios.
        /// </summary>
        private void RunAllScenarios()
        {
            _controller.RunAllScenarios();
            // The success line is printed only if RunAllScenarios returns without throwing; an
            // exception goes to the catch in Run.
            Utils.WriteConsoleSuccess("All Test Scenarios Ok");
        }

        /// <summary>
        /// Runs a specified test in the file given.
        /// </summary>
        private void RunTest()
        {
            // An empty path is ignored here; RunSelected already rejects it in LoadParameters.
            if (!string.IsNullOrEmpty(_path))
            {
                // A folder is searched recursively for *.test files, and any other path is used as
                // a single file.
                string[] contents = IsFolder(_path)
                                        ? Directory.GetFiles(_path, "*.test", SearchOption.AllDirectories)
                                        : new[] { _path };
                // The scenario list is replaced before running, so RunScenarios works on exactly
                // these files.
                _controller.OnScenariosListChanged(GetScenariosContents(contents));
                _controller.RunScenarios();
            }
        }

        /// <summary>
        /// Gets the scenarios contents.
        /// </summary>
        /// <param name="scenariosFiles">The scenarios files.</param>
        /// <returns></returns>
        private Dictionary<string, string> GetScenariosContents(IEnumerable<string> scenariosFiles)
        {
            var contents = new Dictionary<string, string>();
            foreach (string scenarioFile in scenariosFiles)
            {
                // Contents are keyed by file name, so a later file with the same name, for example
                // in another subfolder, overwrites an earlier one.
                contents[Utils.GetFileName(scenarioFile)] = Utils.ReadFile(scenarioFile);
            }
            return contents;
        }

        /// <summary>
        /// Determines whether the specified path is folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        ///   <c>true</c> if the specified path is folder; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFolder(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Controllers the error.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ControllerErrorEventArgs" /> s.</param>
        private void ControllerError(object sender, ControllerErrorEventArgs e)
        {
            // Write adds no newline, so consecutive error messages run together unless the message
            // ends in one.
            Console.Write(e.ErrorMessage);
        }

        /// <summary>
        /// Parses the parameters.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void ParseParameters(IList<string> args)
        {
            // args[1] is the path, and switches start at index 2.
            _path = args[1];
            if (string.IsNullOrEmpty(_path))
            {
                throw new ArgumentException("There's no test file to run");
            }
            int increment = 2;
            // Each case sets increment to the number of tokens it used: 2 for a switch with a
            // value and 1 for a bare switch. An unknown token keeps the previous step.
            for (int i = 2; i < args.Count; i += increment)
            {
                string arg = args[i];
                try
                {
                    switch (arg.ToUpperInvariant())
                    {
                        case "/I":
                            // /I n gives n sequential iterations; /R n uses the same count but
                            // switches to time-based mode.
                            _advancedOptionsView.Iterations = int.Parse(args[i + 1]);
                            _advancedOptionsView.IsSequential = true;
                            _advancedOptionsView.IsTimeBased = false;
                            increment = 2;
                            break;
                        case "/R":
                            _advancedOptionsView.Iterations = int.Parse(args[i + 1]);
                            _advancedOptionsView.IsSequential = false;
                            _advancedOptionsView.IsTimeBased = true;
                            increment = 2;
                            break;
                        // /T consumes its value without setting anything.
                        case "/T":
                            increment = 2;
                            break;
                        case "/P":
                            _advancedOptionsView.ThreadsEnabled = true;
                            // A missing value makes args[i + 1] throw, and this is reported as
                            // "Invalid parameters" naming the switch.
                            _advancedOptionsView.Threads = int.Parse(args[i + 1]);
                            increment = 2;
                            break;
                        case "/C":
                            _advancedOptionsView.ContinueOnError = true;
                            increment = 1;
                            break;
                        case "/D":
                            increment = 1;
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The switch token is passed as the parameter name, and the original exception
                    // is kept as the inner exception.
                    throw new ArgumentException("Invalid parameters", arg, e);
                }
            }
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void LoadParameters(AutoTestingOptions args)
        {
            _path = args.Path;
            // A path is required only for RunSelected; RunAll and BuildAll may run without one.
            if (args.Action == AutoTestingOptions.StartAction.RunSelected && string.IsNullOrEmpty(_path))
            {
                throw new ArgumentException("There is no test file to run");
            }
            _advancedOptionsView.Iterations = args.Iterations;
            _advancedOptionsView.IsSequential = args.IsSequential;
            _advancedOptionsView.IsTimeBased = args.IsTimeBased;
            _advancedOptionsView.ContinueOnError = args.ContinueOnError;
            _advancedOptionsView.ThreadsEnabled = args.ThreadsEnabled;
            _advancedOptionsView.Threads = args.ThreadsLimit;
            // This overrides the UrlBase default even when HostUrl is null or empty.
            _advancedOptionsView.Host = args.HostUrl;
        }
    }
}

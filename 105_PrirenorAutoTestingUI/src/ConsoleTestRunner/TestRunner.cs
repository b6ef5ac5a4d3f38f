/*
 * Runs scenarios from the console using the raw argument array: args[0] is skipped, args[1] names
 * a scenario file, a folder or /ALL, and later tokens are flags kept as strings in fields. Main
 * first subscribes console writers to the facade's events. ParseParameters then fills the fields,
 * and CreateOptions turns them into an OptionsModelOld while choosing between sequential and
 * time-based runs. One of the Set... methods then builds the OptionsModel passed to RunScenario.
 * The fields are state shared between these steps, so the steps must run in this order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using PrireNor.Commons.DependencyInjection.Applications;
using Vision.DA;

namespace Prirenor.AutoTesting.UI.ConsoleTestRunner
{
    /// <summary>
    ///     Console test runner
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class TestRunner
    {
        /// <summary>
        /// Starts true and is cleared only by CreateOptions, when a running time is given without
        /// an iteration count.
        /// </summary>
        private bool _isSequential = true;
        private IAutoTestingFacade _autoTestingFacade;
        private bool _continueOnError;
        private string _host;
        private bool _isFolder;
        private string _iterations;
        private string _runningTime;
        private string _testCase;
        /// <summary>
        /// Gives one thread when /P is absent.
        /// </summary>
        private string _threads = "1";
        private string _timeOut;

        /// <summary>
        ///     Main entry point
        /// </summary>
        /// <param name="args">command line parameters</param>
        /// <param name="autoTestingFacade">Initializes a auto testing facade</param>
        public void Main(string[] args, IAutoTestingFacade autoTestingFacade)
        {
            // Handlers are attached before any run so that every event of the run reaches the
            // console.
            Initialize(autoTestingFacade);

            // A mode token and a test case are both needed; with one argument or none, only the
            // help text is printed.
            if (args.Length > 1)
            {
                ParseParameters(args);
                // Runs after ParseParameters, so the Directory.Exists result replaces any value /D
                // set.
                _isFolder = IsFolder(_testCase);
            }
            else
            {
                Console.WriteLine(Resources.Resources.HelpText);
                Console.WriteLine();
                return;
            }

            var options = CreateOptions();

            try
            {
                // With /ALL as the test case this block does nothing, so no scenarios run on this
                // path.
                if (!_testCase.Equals("/ALL", StringComparison.InvariantCultureIgnoreCase))
                {
                    var scenarios = GetScenarios();
                    Console.WriteLine("Test case file read!" + Environment.NewLine);
                    //Check if is sequential or time based test
                    var setOptions = _isSequential ? SetSequentialOptions(options) : SetTimeBasedOptions(options);
                    if (setOptions != null) _autoTestingFacade.RunScenario(scenarios, setOptions);
                    Utils.WriteConsoleSuccess("TEST RUN FINISHED!!");
                }
            }
            catch (Exception ex)
            {
                Utils.WriteConsoleError(ex.Message);
            }
        }

        /// <summary>
        ///     Check to verify if is a folder
        /// </summary>
        private bool IsFolder(string testCase)
        {
            // True only for an existing directory; a path that does not exist is treated as a
            // file.
            return Directory.Exists(testCase);
        }

        /// <summary>
        ///     Return the scenarios if parameter is running a folder return the array of scenarios from the files in folder
        /// </summary>
        /// <returns>params scenario definition</returns>
        private string[] GetScenarios()
        {
            // Check for scenario being passed as a parameter or being contained in a folder
            return !_isFolder
                ? new[] { Utils.ReadFile(_testCase) }
                : Utils.ReadFilesFromFolder(_testCase);
        }

        /// <summary>
        ///     Sets the sequential setting options for tests
        /// </summary>
        /// <param name="options">The options</param>
        /// <returns>OptionsModel</returns>
        private OptionsModel SetSequentialOptions(OptionsModelOld options)
        {
            // Each numeric value is converted to Int32; the timeout is already in milliseconds
            // from CreateOptions, and the loop count is at least 1.
            var iterationModel = new SequentialOptionsModel
            {
                Loops = Convert.ToInt32(options.Iterations),
                RequestTimeout = Convert.ToInt32(options.TimeOut),
                Threads = Convert.ToInt32(options.Threads),
                ContinueOnError = options.ContinueOnError
            };
            // The host comes from the UrlBase setting read in Initialize, not from the command
            // line.
            return new OptionsModel { IterationModel = iterationModel, Host = _host };
        }

        /// <summary>
        ///     Sets the time based setting options for tests
        /// </summary>
        /// <param name="options">The options</param>
        /// <returns>OptionsModel</returns>
        private OptionsModel SetTimeBasedOptions(OptionsModelOld options)
        {
            // The running time goes from a TimeSpan back to whole minutes, e.g. "/R 90" becomes
            // TimeSpan.FromMinutes(90) and then RunningTime 90.
            var iterationModel = new TimeBasedOptionsModel
            {
                RunningTime = Convert.ToInt32(options.RunTime.TotalMinutes),
                RequestTimeout = Convert.ToInt32(options.TimeOut),
                Threads = Convert.ToInt32(options.Threads),
                ContinueOnError = options.ContinueOnError
            };
            return new OptionsModel { IterationModel = iterationModel, Host = _host };
        }

        /// <summary>
        ///     Create the options model to execute
        /// </summary>
        /// <returns>OptionsModel</returns>
        private OptionsModelOld CreateOptions()
        {
            var options = new OptionsModelOld();
            try
            {
                int iterations;
                // An iteration count takes priority: when /I parses, /R is ignored and the run
                // stays sequential.
                if (!string.IsNullOrEmpty(_iterations) && int.TryParse(_iterations, out iterations))
                {
                    options.Iterations = iterations;
                }
                else
                {
                    int runningTime;
                    // Text that does not parse as an integer leaves the option unset rather than
                    // raising an error.
                    if (!string.IsNullOrEmpty(_runningTime) && int.TryParse(_runningTime, out runningTime))
                    {
                        options.RunTime = TimeSpan.FromMinutes(runningTime);
                        _isSequential = false;
                    }
                }

                // A sequential run with no count gets one loop, e.g. no /I and no /R gives
                // Iterations 1.
                if (_isSequential && options.Iterations == 0) options.Iterations = 1;

                int threads;
                // Threads is set only when the text parses.
                if (!string.IsNullOrEmpty(_threads) && int.TryParse(_threads, out threads))
                {
                    options.Threads = threads;
                }

                int timeout;
                if (!string.IsNullOrEmpty(_timeOut) && int.TryParse(_timeOut, out timeout))
                {
                    // /T is given in seconds and stored in milliseconds, e.g. "/T 30" gives 30000.
                    options.TimeOut = timeout * 1000;
                }

                options.ContinueOnError = _continueOnError;
                options.IsFolder = _isFolder;
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Invalid parameters", ex);
            }

            return options;
        }

        /// <summary>
        ///     Parses the parameters.
        /// </summary>
        /// <param name="args">The args.</param>
        private void ParseParameters(System.Collections.Generic.IList<string> args)
        {
            // args[0] is the mode token, so the test case is always the second argument.
            _testCase = args[1];

            var increment = 2;
            // The step size changes per flag: options that take a value advance by two, /C and /D
            // by one. E.g. for "/console tests /C /I 5", i goes to 2 (/C, step 1), then 3 (/I
            // reads "5", step 2), and 5 ends the loop.
            for (var i = 2; i < args.Count; i += increment)
            {
                var currentParameter = args[i];

                try
                {
                    // With no default case, an unknown token is skipped by whatever step the
                    // previous flag set, which is 2 at the start.
                    switch (currentParameter.ToUpperInvariant())
                    {
                        case "/I":
                            // A value flag at the end of the arguments indexes past the list, and
                            // the catch below rewraps the resulting exception.
                            _iterations = args[i + 1];
                            increment = 2;
                            break;
                        case "/R":
                            _runningTime = args[i + 1];
                            increment = 2;
                            break;
                        case "/T":
                            _timeOut = args[i + 1];
                            increment = 2;
                            break;
                        case "/C":
                            _continueOnError = true;
                            increment = 1;
                            break;
                        case "/D":
                            _isFolder = true;
                            increment = 1;
                            break;
                        case "/P":
                            _threads = args[i + 1];
                            increment = 2;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The parameter name is the flag that was being read when the lookup failed.
                    throw new ArgumentException("Invalid parameters", currentParameter, ex);
                }
            }
        }

        /// <summary>
        ///     Initializes the specified auto testing facade.
        /// </summary>
        /// <param name="autoTestingFacade">The auto testing facade.</param>
        private void Initialize(IAutoTestingFacade autoTestingFacade)
        {
            // The host is read once here and reused by both Set... methods.
            _host = Utils.ReadConfigurationSetting("UrlBase");
            _autoTestingFacade = autoTestingFacade;
            _autoTestingFacade.TestStarted += AutoTestingFacadeTaskStarted;
            _autoTestingFacade.ScenarioCompleted += AutoTestingFacadeScenarioCompleted;
            _autoTestingFacade.ScenarioStarted += AutoTestingFacadeScenarioStarted;
            _autoTestingFacade.RequestCompleted += AutoTestingFacadeRequestCompleted;
            _autoTestingFacade.RequestFailed += AutoTestingFacadeRequestFailed;
        }

        /// <summary>
        ///     Runs all test scenarios defined in resources
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void RunAlltestScenarios()
        {
            // Calls to this method exist only in DEBUG builds because of the Conditional
            // attribute.
            Console.WriteLine("Running all test scenarios!!" + Environment.NewLine);
            // The resource is XML whose TestProject elements each give a project name, a web app
            // URL, a scenario folder and WebConfigSettings children with key and value attributes.
            var scenarios = XDocument.Parse(Resources.Resources.RunAllScenarios);
            var listToRun = from project in scenarios.Descendants("TestProject")
                            select new
                            {
                                // ConnectionString and ProviderType take the first setting whose
                                // key is DSNDB or PROVIDERTYPE, and are null when no child has
                                // that key.
                                Name = project.Attribute("ProjectName").Value,
                                Host = project.Attribute("WebAppUrl").Value,
                                Folder = project.Attribute("AutoTestFilesFolder").Value,
                                ConnectionString =
                                    project.Element("WebConfigSettings")
                                           .Elements()
                                           .Where(el => el.Attribute("key").Value == "DSNDB")
                                           .Select(el => el.Attribute("value").Value)
                                           .FirstOrDefault(),
                                ProviderType =
                                    project.Element("WebConfigSettings")
                                           .Elements()
                                           .Where(el => el.Attribute("key").Value == "PROVIDERTYPE")
                                           .Select(el => el.Attribute("value").Value)
                                           .FirstOrDefault()
                            };
            foreach (var project in listToRun)
            {
                // Each project gets its own configuration and its own application instance, so
                // projects do not share a facade.
                var configuration = new CConfiguration(project.ProviderType, project.ConnectionString);
                
				var autoTestingApplication = ApplicationFactory.Instance
                    .BuildApplication<AutoTestingApplication>(new AutoTestingApplicationBuilder(configuration));

                // Each project runs once, stops at the first error and uses RequestTimeout 0.
                var optionsModel = new SequentialOptionsModel { ContinueOnError = false, Loops = 1, RequestTimeout = 0 };
                var options = new OptionsModel { IterationModel = optionsModel, Host = project.Host };

                // Scenarios are looked up under Resources\Scenarios in the current directory.
                var path = Path.Combine(Environment.CurrentDirectory, "Resources\\Scenarios", project.Folder);

                // {3} is a line break and {4} a two-space indent, so the host and folder appear on
                // their own indented lines.
                var text = string.Format("Running Project {0} {3}{4}Host : {1} {3}{4}Test Files Folder : {2}{3}",
                                         project.Name, project.Host, project.Folder, Environment.NewLine, "  ");
                Console.WriteLine(text);
                Console.WriteLine();

                autoTestingApplication.AutoTestingFacade.RunAllScenarios(path, options);
            }

            Utils.WriteConsoleSuccess("All Test Scenarios Ok");
        }

        /// <summary>
        /// Calls to this method are dropped in builds without the DEBUG symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void KeepConsoleOpen()
        {
            Console.ReadLine();
        }

        private void AutoTestingFacadeTaskStarted(object sender, Scenario.Model.TestEventArgs.TestEventArgs args)
        {
            Console.WriteLine("Task started.");
        }

        private void AutoTestingFacadeScenarioStarted(object sender,
                                                      Scenario.Model.TestEventArgs.ScenarioEventArgs args)
        {
            Console.WriteLine("Scenario Started: {0}, Request Count: {1}", args.Name, args.RequestsCount);
        }

        private void AutoTestingFacadeScenarioCompleted(object sender,
                                                        Scenario.Model.TestEventArgs.ScenarioEventArgs args)
        {
            // An IdCase of 0 and an empty RadNumber are both printed as UNDEFINED.
            Console.WriteLine("Scenario Completed: {0}, idCase: {1}, CaseNumber: {2}",
                              args.Name,
                              args.IdCase == 0 ? "UNDEFINED" : args.IdCase.ToString(System.Globalization.CultureInfo.InvariantCulture),
                              string.IsNullOrEmpty(args.RadNumber) ? "UNDEFINED" : args.RadNumber);
        }

        /// <summary>
        /// Successful requests print nothing.
        /// </summary>
        private void AutoTestingFacadeRequestCompleted(object sender, Scenario.Model.TestEventArgs.RequestEventArgs args)
        {
        }

        private void AutoTestingFacadeRequestFailed(object sender, Scenario.Model.TestEventArgs.RequestEventArgs args)
        {
            Utils.WriteConsoleError("ERROR");
            Utils.WriteConsoleError(Environment.NewLine);
            Utils.WriteConsoleError(args.Error);
            Utils.WriteConsoleError(Environment.NewLine);
            // A RequestCount of 0 is printed as UNDEFINED.
            Utils.WriteConsoleError(string.Format("Request Number: {0}",
                                                  args.RequestCount == 0 ? "UNDEFINED" : args.RequestCount.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            Utils.WriteConsoleError(Environment.NewLine);
        }
    }
}

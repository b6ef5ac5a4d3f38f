/*
 * Runs test scenarios either once per *.test file for a daily-build run, or concurrently under a
 * sequential model (a fixed number of iterations) or a time-based model (a fixed number of
 * minutes), and logs and re-raises the test, scenario and request events. RunScenario queues the
 * scenario names and picks the model, and the matching RunOne method starts tasks until the thread
 * limit is reached. Each runner's completed or failed callback then decrements the thread counter
 * and starts the next name from the rotating queue, so the pool refills itself. The counters, the
 * queue, the current test args and the collected scenario logs and errors are shared by those
 * callbacks, which run under a lock on the instance. Options must be set before any run or build
 * call, and RunScenario blocks by polling until the thread counter falls to zero.
 */
using Prirenor.AutoTesting.Contracts.Logger;
using Prirenor.AutoTesting.Contracts.Model;
using Prirenor.AutoTesting.Scenario.Builder;
using Prirenor.AutoTesting.Scenario.Logger;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.Log;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.Scenario.Runner;
using Prirenor.Injection.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prirenor.AutoTesting.Scenario
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class TestPerformer : ITestPerformer
    {
        public event EventHandler<TestEventArgs> TestStarted;
        public event EventHandler<TestEventArgs> TestCompleted;
        public event EventHandler<ScenarioEventArgs> ScenarioStarted;
        public event EventHandler<ScenarioEventArgs> ScenarioFailed;
        public event EventHandler<ScenarioEventArgs> ScenarioCompleted;
        public event EventHandler<RequestEventArgs> RequestCompleted;
        public event EventHandler<RequestEventArgs> RequestFailed;
        /// <summary>
        /// Read by SetupPaths, RunScenarios and BuildScenario, so it must be assigned before those
        /// calls.
        /// </summary>
        public OptionsModel Options { get; set; }
        /// <summary>
        /// Both counters are changed with Interlocked and compared against _maxIterations and
        /// _maxThreads to decide whether another task may start.
        /// </summary>
        private int _currentIterations;
        private int _currentThreads;
        private bool _continueOnError;
        /// <summary>
        /// Snapshot of Options taken by RunScenario and handed to every runner that a task starts.
        /// </summary>
        private OptionsModel _options;
        private int _maxIterations = 1;
        private int _maxThreads = 1;
        /// <summary>
        /// Deadline for the time-based model; RunnerRequestFailed moves it to now so that no
        /// further task starts.
        /// </summary>
        private DateTime _maxDateTime;
        /// <summary>
        /// Names are dequeued and enqueued again on every start, so the scenarios repeat in
        /// round-robin order.
        /// </summary>
        private Queue _scenariosQueue;
        private ExecutionHandlerType _executionType;
        private Stopwatch _timer;
        /// <summary>
        /// Holds the current run's details; its TestName is the log name passed to every logger
        /// call.
        /// </summary>
        private TestEventArgs _testArgs;
        private TestLogModel _testLog;
        private ScenarioLogModel _scenarioLog;

        private readonly ILog _logger;
        /// <summary>
        /// These two collections are only ever added to, so on a reused instance they keep entries
        /// from earlier runs.
        /// </summary>
        private readonly List<ScenarioLogModel> _finishedScenarios;
        private readonly Dictionary<string, string> _errors;
        private readonly IScenarioBuilder _builder;
        private readonly IScenarioRunnerFactory _runnerFactory;
        private readonly IPathProvider _pathProvider;

        public TestPerformer(ILogFactory logFactory, IScenarioBuilder builder, IScenarioRunnerFactory runnerFactory, IPathProvider pathProvider)
        {
            // The logger kind comes from the "AutoTesting.Log.Type" setting, with
            // LoggerType.Simple as the default.
            _logger = logFactory.GetInstance(Utils.ReadConfigurationSetting("AutoTesting.Log.Type", LoggerType.Simple));
            _builder = builder;
            _runnerFactory = runnerFactory;
            _pathProvider = pathProvider;
            _scenariosQueue = new Queue();
            _finishedScenarios = new List<ScenarioLogModel>();
            _errors = new Dictionary<string, string>();
            // Must run after _logger is assigned, since it inspects the logger's concrete type.
            RegisterLogTypes();
        }

        /// <summary>
        /// Pairs each resource ending in "_Recording" with the one ending in "_Scenario" by the
        /// shared base name, e.g. "Login_Recording" and "Login_Scenario" both map to "Login". Each
        /// recording is then built as a Process scenario and must equal the expected text, or an
        /// exception is thrown. A recording with no matching scenario makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public void BuildAllScenarios()
        {
            var resourceSet = Resources.BuildScenarios.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            var recordedFiles = new Dictionary<string, string>();
            var buildedFiles = new Dictionary<string, string>();

            foreach (DictionaryEntry scenario in resourceSet)
            {
                if (scenario.Key.ToString().Contains("_Recording"))
                {
                    // Each resource value is cast to a byte array and decoded as UTF-8 text.
                    recordedFiles[scenario.Key.ToString().Replace("_Recording", "")] = System.Text.Encoding.UTF8.GetString((byte[])scenario.Value);
                    continue;
                }

                buildedFiles[scenario.Key.ToString().Replace("_Scenario", "")] = System.Text.Encoding.UTF8.GetString((byte[])scenario.Value);
            }

            foreach (var recordedFile in recordedFiles.Keys)
            {
                var scenarioHeader = new ScenarioHeaderModel
                {
                    Name = recordedFile,
                    Type = ScenarioType.Process
                };

                var temp = BuildScenario(scenarioHeader, recordedFiles[recordedFile]);

                // string.Equals is an ordinal comparison, so even a whitespace difference fails
                // the check.
                if (!temp.Equals(buildedFiles[recordedFile]))
                {
                    throw new Exception("Recording test Failed!!!");
                }
            }
        }

        public string BuildScenario(ScenarioHeaderModel header, string data)
        {
            // Uses the Options property, not the _options snapshot.
            var scenario = _builder.Build(Options, header, data);
            return scenario.ToString();
        }

        /// <summary>
        /// Executes every *.test file in the folder in turn through a single runner with
        /// ExecutionType.DailyBuild. Only ScenarioFailed is subscribed, and only the BEGIN test
        /// record is written.
        /// </summary>
        public void RunAllScenarios(string testFilesPath)
        {
            SetupPaths();

            var dateTime = DateTime.Now;
            var logName = string.Format("TestRunLog_{0:yyyMMdd_HHmmss}", dateTime);

            _testArgs = new TestEventArgs
            {
                TestName = logName,
                StartDate = DateTime.Now
            };

            var runner = _runnerFactory.GetInstance(ScenarioRunnerType.Default);
            runner.ScenarioFailed += RunnerScenarioFailed;

            LogTest(_testArgs, true);
            // GetTestFiles throws ArgumentException when the folder does not exist.
            var files = GetTestFiles(testFilesPath);
            foreach (KeyValuePair<string, string> entry in files)
            {
                Console.WriteLine(Resources.Strings.executing_file, entry.Key);
                runner.ExecuteScenario(Options, entry.Value, ExecutionType.DailyBuild);
            }
        }

        public void RunScenario(string[] scenarios)
        {
            SetupPaths();

            var dateTime = DateTime.Now;
            var logName = string.Format("TestRunLog_{0:yyyMMdd_HHmmss}", dateTime);
            _testArgs = new TestEventArgs
            {
                TestName = logName,
                StartDate = dateTime
            };

            // Taken before any task starts, so every task reads the same options object.
            _options = Options;
            // Must come before RunScenarios, because the RunOne methods take their names from this
            // queue.
            QueueScenarios(scenarios);

            _timer = new Stopwatch();
            _timer.Start();

            // Returns once the thread limit is reached or nothing more may start; the remaining
            // starts come from the runner callbacks.
            RunScenarios(scenarios, Options);

            // After a one-second pause, polls every half second until every started scenario has
            // completed or failed and so released its slot.
            Thread.Sleep(1000);
            while (_currentThreads > 0)
            {
                Thread.Sleep(500);
            }

            _timer.Stop();

            _testArgs.EndDate = DateTime.Now;
            _testArgs.Duration = _timer.Elapsed;
            LogTest(_testArgs, false);
            OnTestCompleted(_testArgs);
        }

        private void QueueScenarios(IEnumerable<string> scenarios)
        {
            // A fresh queue per run; a name given twice is queued twice and so runs twice as
            // often.
            _scenariosQueue = new Queue();
            foreach (var scenario in scenarios)
            {
                _scenariosQueue.Enqueue(scenario);
            }
        }

        private void RunScenarios(string[] scenarios, OptionsModel options)
        {
            _continueOnError = options.IterationModel.ContinueOnError;
            // If the model is neither sequential nor time-based, nothing starts, the counter stays
            // at zero and RunScenario ends after the first pause.
            if (options.IterationModel is SequentialOptionsModel sequential)
            {
                _executionType = ExecutionHandlerType.Sequential;
                RunSequential(scenarios, sequential);
                return;
            }

            if (options.IterationModel is TimeBasedOptionsModel timeBased)
            {
                _executionType = ExecutionHandlerType.TimeBased;
                RunTimeBased(timeBased);
            }
        }

        private void RunTimeBased(TimeBasedOptionsModel timeBasedOptionsModel)
        {
            // RunningTime is in minutes, e.g. 5 sets the deadline five minutes from now.
            _maxDateTime = DateTime.Now.AddMinutes(timeBasedOptionsModel.RunningTime);
            // The time-based model has no fixed count, so the iterations recorded for the run are
            // zero.
            _testArgs.Iterations = 0;
            _testArgs.Threads = timeBasedOptionsModel.Threads;
            _testArgs.RunningTime = TimeSpan.FromMinutes(timeBasedOptionsModel.RunningTime);

            LogTest(_testArgs, true);
            OnTestStarted(_testArgs);

            _currentIterations = 0;
            _maxThreads = timeBasedOptionsModel.Threads;
            _currentThreads = 0;

            // Fills the pool up to _maxThreads and then returns; a RunningTime of zero or less
            // never enters the loop.
            while (DateTime.Now < _maxDateTime)
            {
                if (_currentThreads >= _maxThreads)
                {
                    return;
                }
                RunOneTimeBased();
            }
        }

        private void RunSequential(string[] scenarios, SequentialOptionsModel sequentialOptionsModel)
        {
            // Set up the amount of iterations
            _maxIterations = sequentialOptionsModel.Loops * scenarios.Length;
            // Example: Loops 3 with scenarios ["A","B"] gives 6 iterations. With Threads 2, the
            // loop starts A and B and then stops at the cap, and each completion starts the next
            // name in the order A, B, A, B until _currentIterations reaches 6.
            _testArgs.Iterations = _maxIterations;
            LogTest(_testArgs, true);
            OnTestStarted(_testArgs);

            // And the threads
            _currentIterations = 0;
            _maxThreads = sequentialOptionsModel.Threads;
            _currentThreads = 0;
            // The loop index alone does not bound the starts; RunOneSequential's own check against
            // _currentIterations does.
            for (var i = 0; i < _maxIterations; i++)
            {
                if (_currentThreads >= _maxThreads)
                {
                    return;
                }
                RunOneSequential();
            }
        }

        private void RunOneTimeBased()
        {
            // This check also stops new starts once RunnerRequestFailed has moved the deadline to
            // now.
            if (_currentThreads >= _maxThreads || DateTime.Now >= _maxDateTime)
            {
                return;
            }

            Task task = null;
            try
            {
                // Incremented before the task starts, so a quick scenario's decrement in the
                // callback cannot run before this increment.
                Interlocked.Increment(ref _currentThreads);
                // With an empty queue, Queue.Dequeue throws InvalidOperationException.
                var scenario = _scenariosQueue.Dequeue().ToString();
                _scenariosQueue.Enqueue(scenario);
                // The lambda calls the single-name RunScenario overload, which runs the scenario
                // on its own runner.
                task = new Task(() => { RunScenario(scenario); });
                task.Start();
            }
            finally
            {
                // Only a task that has already reached a final state is disposed; a task that is
                // still running is left as it is.
                if (task != null)
                {
                    if (task.Status == TaskStatus.RanToCompletion ||
                        task.Status == TaskStatus.Faulted ||
                        task.Status == TaskStatus.Canceled)
                    {
                        task.Dispose();
                    }
                }
            }
        }

        private void RunOneSequential()
        {
            if (_currentThreads >= _maxThreads || _currentIterations >= _maxIterations)
            {
                return;
            }

            Task task = null;
            try
            {
                Interlocked.Increment(ref _currentThreads);
                // Counting the iteration at start time means a refill from a callback sees the
                // iterations already in flight.
                Interlocked.Increment(ref _currentIterations);

                // The rotation runs under a lock on the queue and only when the queue holds at
                // least one name.
                lock (_scenariosQueue)
                {
                    if (_scenariosQueue.Count > 0)
                    {
                        var scenario = _scenariosQueue.Dequeue().ToString();
                        _scenariosQueue.Enqueue(scenario);
                        task = new Task(() => { RunScenario(scenario); });
                        task.Start();
                    }
                }
            }
            finally
            {
                if (task != null)
                {
                    if (task.Status == TaskStatus.RanToCompletion ||
                        task.Status == TaskStatus.Faulted ||
                        task.Status == TaskStatus.Canceled)
                    {
                        task.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Each scenario gets a fresh runner whose five events are wired to this instance, so the
        /// completed and failed callbacks drive the refill.
        /// </summary>
        private void RunScenario(string scenario)
        {
            var runner = _runnerFactory.GetInstance(ScenarioRunnerType.Default);
            runner.ScenarioStarted += RunnerScenarioStarted;
            runner.ScenarioCompleted += RunnerScenarioCompleted;
            runner.ScenarioFailed += RunnerScenarioFailed;
            runner.RequestCompleted += RunnerRequestCompleted;
            runner.RequestFailed += RunnerRequestFailed;

            // Runs with the _options snapshot and ExecutionType.Normal.
            runner.ExecuteScenario(_options, scenario, ExecutionType.Normal);
        }

        [ExcludeFromCodeCoverage]
        private static IEnumerable<KeyValuePair<string, string>> GetTestFiles(string projectPath)
        {
            var temp = new Dictionary<string, string>();
            if (!Directory.Exists(projectPath))
            {
                throw new ArgumentException(string.Format(Resources.Strings.no_scenarios_in_path, projectPath));
            }
            var files = Directory.GetFiles(projectPath, "*.test");

            foreach (var file in files)
            {
                var realFileInfo = new FileInfo(file);
                temp.Add(realFileInfo.Name, ReadFile(file));
            }

            return temp;
        }

        [ExcludeFromCodeCoverage]
        private static string ReadFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                string result;
                using (var reader = File.OpenText(filePath))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
            throw new Exception(string.Format("The file {0} doesn't exists", filePath));
        }

        /// <summary>
        /// A null or empty folder falls back to "Log" under the current directory, and both paths
        /// are registered under the keys "execution" and "recording".
        /// </summary>
        private void SetupPaths()
        {
            var path = Options.FolderForExecutionLog;
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.CurrentDirectory, "Log");
            }

            var recordingPath = Options.FolderForRecordingLog;
            if (string.IsNullOrEmpty(recordingPath))
            {
                recordingPath = Path.Combine(Environment.CurrentDirectory, "Log");
            }

            _pathProvider.RegisterPath("execution", path);
            _pathProvider.RegisterPath("recording", recordingPath);
        }

        /// <summary>
        /// Only a CsvLogger needs the three log model types registered; any other logger is left
        /// untouched.
        /// </summary>
        private void RegisterLogTypes()
        {
            if (!(_logger is CsvLogger log))
            {
                return;
            }
            log.RegisterType<TestLogModel>();
            log.RegisterType<ScenarioLogModel>();
            log.RegisterType<RequestLogModel>();
        }

        private void LogTest(TestEventArgs args, bool isStarting)
        {
            // Scenarios and Errors refer to the live collections, so entries added later appear in
            // the same lists.
            _testLog = new TestLogModel
            {
                Id = _testArgs.TestName,
                ExecutionType = _executionType,
                Threads = args.Threads,
                Loops = args.Iterations,
                StartTime = args.StartDate,
                Duration = args.Duration,
                Scenarios = _finishedScenarios,
                Errors = _errors,
                CurrentThread = Thread.CurrentThread.ManagedThreadId
            };
            LogObject(isStarting, _testLog);
        }

        private void LogScenario(ScenarioEventArgs args, bool isStarting, bool isError)
        {
            // Kept in a field so that RunnerScenarioCompleted can add this exact record to
            // _finishedScenarios while still inside the same lock.
            _scenarioLog = new ScenarioLogModel
            {
                Name = args.Name,
                Type = args.Type,
                RequestCount = args.RequestsCount,
                Id = args.Id,
                Duration = args.Duration,
                Error = args.Error,
                StartTime = args.StartTime,
                Host = args.Host,
                CurrentThread = Thread.CurrentThread.ManagedThreadId
            };

            LogObject(isStarting, _scenarioLog);

            if (isError)
            {
                // A failure is also logged through Error together with the exception, in addition
                // to the message record.
                _logger.Error(_testArgs.TestName, _scenarioLog, args.Exception);
            }
        }

        private void LogRequest(RequestEventArgs args, bool isError)
        {
            // ParentScenario adds the thread id to the scenario name, e.g. "Login[7]" for managed
            // thread 7.
            var log = new RequestLogModel
            {
                Action = args.Action,
                Duration = args.Duration,
                Id = args.Id,
                Params = args.Params,
                Response = args.Response,
                StartTime = args.StartTime,
                TaskName = args.TaskName,
                Url = args.Url,
                Verb = args.Verb,
                CurrentThread = Thread.CurrentThread.ManagedThreadId,
                Error = args.Error,
                ParentScenario = $"{args.Scenario}[{Thread.CurrentThread.ManagedThreadId}]"
            };

            // Every request is logged at Info, and a failed one is logged again at Error.
            _logger.Info(_testArgs.TestName, log);
            if (isError)
            {
                _logger.Error(_testArgs.TestName, log, args.Exception);
            }
        }
        private void LogObject(bool isStarting, LoggeableBase loggeable)
        {
            // isStarting sets the record's Context to "BEGIN", and false sets it to "END".
            var context = isStarting ? "BEGIN" : "END";
            loggeable.Context = context;
            _logger.Message(_testArgs.TestName, loggeable);
        }

        protected virtual void OnTestStarted(TestEventArgs e)
        {
            // Raises the event with the _testArgs field rather than the argument; both methods are
            // called with that same object.
            TestStarted?.Invoke(this, _testArgs);
        }

        protected virtual void OnTestCompleted(TestEventArgs e)
        {
            TestCompleted?.Invoke(this, _testArgs);
        }

        protected virtual void OnScenarioStarted(ScenarioEventArgs args)
        {
            ScenarioStarted?.Invoke(this, args);
        }

        protected virtual void OnScenarioCompleted(ScenarioEventArgs args)
        {
            ScenarioCompleted?.Invoke(this, args);
        }

        protected virtual void OnScenarioFailed(ScenarioEventArgs args)
        {
            ScenarioFailed?.Invoke(this, args);
        }

        protected virtual void OnRequestCompleted(RequestEventArgs args)
        {
            RequestCompleted?.Invoke(this, args);
        }

        protected virtual void OnRequestFailed(RequestEventArgs args)
        {
            RequestFailed?.Invoke(this, args);
        }

        private void RunnerScenarioStarted(object sender, ScenarioEventArgs e)
        {
            // Runner callbacks arrive from concurrent tasks, so locking the instance serialises
            // log writes and updates to the shared state.
            lock (this)
            {
                LogScenario(e, true, false);
                OnScenarioStarted(e);
            }
        }

        private void RunnerScenarioCompleted(object sender, ScenarioEventArgs args)
        {
            lock (this)
            {
                LogScenario(args, false, false);
                _finishedScenarios.Add(_scenarioLog);
                OnScenarioCompleted(args);

                // The refill runs inside this callback and under the lock, so the next task is
                // started from the thread of the runner that just finished.
                Interlocked.Decrement(ref _currentThreads);
                if (_executionType == ExecutionHandlerType.Sequential)
                {
                    RunOneSequential();
                }
                else if (_executionType == ExecutionHandlerType.TimeBased)
                {
                    RunOneTimeBased();
                }
            }
        }

        /// <summary>
        /// A failure frees its slot and refills before logging. It is logged with the "BEGIN"
        /// context and is not added to _finishedScenarios.
        /// </summary>
        private void RunnerScenarioFailed(object sender, ScenarioEventArgs args)
        {
            lock (this)
            {
                Interlocked.Decrement(ref _currentThreads);
                if (_executionType == ExecutionHandlerType.Sequential)
                {
                    RunOneSequential();
                }
                else if (_executionType == ExecutionHandlerType.TimeBased)
                {
                    RunOneTimeBased();
                }

                LogScenario(args, true, true);
                OnScenarioFailed(args);
            }
        }

        private void RunnerRequestCompleted(object sender, RequestEventArgs args)
        {
            lock (this)
            {
                LogRequest(args, false);
                OnRequestCompleted(args);
            }
        }

        private void RunnerRequestFailed(object sender, RequestEventArgs args)
        {
            lock (this)
            {
                try
                {
                    // A new Guid key keeps every error message, even when the same text repeats.
                    _errors[Guid.NewGuid().ToString()] = args.Error;
                    LogRequest(args, true);
                }
                finally
                {
                    // Without ContinueOnError, the iteration count is forced to its maximum and
                    // the deadline to now, so neither RunOne method starts another task. Scenarios
                    // already running still finish. Because this sits in finally, it also happens
                    // when logging throws.
                    if (!_continueOnError)
                    {
                        _currentIterations = _maxIterations;
                        _maxDateTime = DateTime.Now;
                    }
                    OnRequestFailed(args);
                }
            }
        }
    }
}

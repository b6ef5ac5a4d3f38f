/*
 * Loads a scenario from JSON, checks its version against the supported list, then sends its
 * requests one after another through the action manager. Every request in a run shares one cookie
 * container and the runner's variable container. Progress is reported through events.
 * ScenarioStarted fires after a good load. ScenarioFailed fires on a load error, which is then
 * rethrown, or on a request error, which is not. ScenarioCompleted fires on success. The action
 * manager's per-request events are relayed with the scenario name attached. Case id and rad number
 * are taken from the responses of case-creating actions and copied into the final event args.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;

using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Runner
{
    /// <summary>
    /// Runs a test scenario and reports its progress through events
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class ScenarioRunner : IScenarioRunner
    {
        #region Events

        /// <summary>
        /// Event related to the start of the scenario
        /// </summary>
        public event EventHandler<ScenarioEventArgs> ScenarioStarted;

        /// <summary>
        /// Event related to when the scenario fails
        /// </summary>
        public event EventHandler<ScenarioEventArgs> ScenarioFailed;

        /// <summary>
        /// Event related to the completion of the scenario
        /// </summary>
        public event EventHandler<ScenarioEventArgs> ScenarioCompleted;

        /// <summary>
        /// Event rleated to the completion of the request
        /// </summary>
        public event EventHandler<RequestEventArgs> RequestCompleted;

        /// <summary>
        /// Event related to the failure of the request
        /// </summary>
        public event EventHandler<RequestEventArgs> RequestFailed;

        #endregion Events

        #region Fields

        /// <summary>
        /// Last case id parsed by GetIdCase; it is never reset at the start of a run, so a run that
        /// creates no case reports the value left by an earlier run, or 0.
        /// </summary>
        private int _idCase;
        /// <summary>
        /// Rad number from the last case-creating response; it holds whatever the response query
        /// returned for that key.
        /// </summary>
        private string _radNumber;
        /// <summary>
        /// Its request events are subscribed once in the constructor and relayed for every run.
        /// </summary>
        private readonly IActionManager _actionManager;
        /// <summary>
        /// Replaced at the start of each ExecuteScenario and filled as the run goes. The relayed
        /// request handlers read its Name and may overwrite its Error.
        /// </summary>
        private ScenarioEventArgs _scenarioArgs;
        /// <summary>
        /// Obtained once per runner and passed to every request execution. It holds the scenario
        /// version and the data-assert exclusions for the current thread.
        /// </summary>
        private readonly IVarContainer _varContainer;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the Id of the Case obtained from the last case creation request.
        /// </summary>
        /// <value>
        /// An integer that represents the Id of the CAse.
        /// </value>
        internal int IdCase
        {
            get
            {
                return _idCase;
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Wires the action manager's request events to the relay handlers before any run, so
        /// per-request outcomes reach this runner's subscribers.
        /// </summary>
        public ScenarioRunner(IActionManager actionManager, IVarContainerFactory varContainerFactory)
        {
            _actionManager = actionManager;
            _actionManager.RequestCompleted += ActionManagerRequestCompleted;
            _actionManager.RequestFailed += ActionManagerRequestFailed;
            _varContainer = varContainerFactory.GetInstance(VarContainerType.Default);

            // Only the thread that constructs the runner gets the invariant culture; work on other
            // threads keeps its own culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// handles the execution of the scenario
        /// </summary>
        public bool ExecuteScenario(Model.ExecutionOptions.OptionsModel options, string scenarioJson, ExecutionType executionType)
        {
            // Checked before anything else, so no event is raised for missing options.
            if (options == null)
            {
                throw new ArgumentNullException("options", "options for execution not found");
            }

            // A new container per run; the same instance goes into every RequestModel built in
            // this run, so cookies are kept across its requests but not between runs.
            var cookieContainer = new CookieContainer();
            var stopwatch = new Stopwatch();
            _scenarioArgs = new ScenarioEventArgs();
            // Starts as null so the catch blocks can tell that Load failed; FillArgumentsObject
            // then skips the scenario-derived fields.
            ScenarioModel scenario = null;
            List<ScenarioSectionModel> requests;
            try
            {
                scenario = ScenarioModel.Load(scenarioJson);
                requests = scenario.Requests;
                // An unsupported version throws ArgumentException here, after the scenario has
                // loaded, so the first catch can still report its name.
                CheckScenarioVersion(scenario.Version);
                PersistDataAssertExclusions(scenario.DataAssertExclusions);

                // When requests is null the args are left unfilled and ScenarioStarted carries
                // only defaults. The later foreach over null then throws, and the second try
                // reports that as ScenarioFailed.
                if (requests != null)
                {
                    FillArgumentsObject(options.Host, scenario);
                }

                OnScenarioStarted(_scenarioArgs);
            }
            catch (ArgumentException ex)
            {
                // ArgumentExceptions, such as an unsupported version, are reported and then
                // rethrown unchanged.
                FillArgumentsObject(options.Host, scenario);
                _scenarioArgs.Exception = ex;
                _scenarioArgs.Error = Utils.CreateErrorMessage(ex);
                _scenarioArgs.ExecutionType = executionType;
                OnScenarioFailed(_scenarioArgs);
                throw;
            }
            catch (Exception e)
            {
                // Any other load error is reported with its details in the args. The caller only
                // receives a generic ArgumentException.
                FillArgumentsObject(options.Host, scenario);
                _scenarioArgs.Exception = e;
                _scenarioArgs.Error = Utils.CreateErrorMessage(e);
                _scenarioArgs.ExecutionType = executionType;
                OnScenarioFailed(_scenarioArgs);
                throw new ArgumentException("The scenario is not in a correct format");
            }

            // Failures from here on are reported only through ScenarioFailed and are not rethrown.
            try
            {
                // Times only the requests, not loading or validation.
                stopwatch.Start();
                ExecuteRequests(options, requests, cookieContainer);
                stopwatch.Stop();
                _scenarioArgs.Success = true;
                _scenarioArgs.IdCase = _idCase;
                _scenarioArgs.RadNumber = _radNumber;
                _scenarioArgs.Duration = stopwatch.Elapsed;
                OnScenarioCompleted(_scenarioArgs);
            }
            catch (Exception ex)
            {
                _scenarioArgs.Success = false;
                _scenarioArgs.IdCase = _idCase;
                _scenarioArgs.RadNumber = _radNumber;
                // The stopwatch is not stopped on failure; Elapsed gives the time from the start
                // up to the point the exception was caught.
                _scenarioArgs.Duration = stopwatch.Elapsed;
                _scenarioArgs.Exception = ex;
                _scenarioArgs.ExecutionType = executionType;
                OnScenarioFailed(_scenarioArgs);
            }

            // True is returned whether the requests succeeded or failed, so callers must use the
            // events to learn the outcome.
            return true;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Stored with Execution life, so reads do not remove it. A null list stores nothing and
        /// leaves any earlier value for this thread in place.
        /// </summary>
        private void PersistDataAssertExclusions(List<string> exclusions)
        {
            if (exclusions != null)
                _varContainer.Add("DataExlusions", exclusions, VarType.Execution);
        }

        /// <summary>
        /// Checks the scenario version.
        /// </summary>
        /// <param name="version">The scenario version.</param>
        /// <exception cref="System.ArgumentException"></exception>
        private void CheckScenarioVersion(Version version)
        {
            // Each supported string is parsed and compared with Version equality. "1.0" matches a
            // scenario version of 1.0 but not 1.0.0, because the unset build part (-1) differs
            // from 0. A null version matches none.
            var isSupportedScenarioVersion =
                Definition.SupportedScenarioVersions.Any(v => version == Version.Parse(v));

            if (isSupportedScenarioVersion)
            {
                // Stored for later steps under the calling thread's key.
                _varContainer.Add("ScenarioVersion", version, VarType.Execution);
                return;
            }

            // A null version is shown as 0.0 in the message.
            string errorMessage = string.Format("The version of the scenario ({0}) is not supported. the supporteds version are {1}. ",
                             version ?? new Version(),
                              string.Join(", ", Definition.SupportedScenarioVersions));
            throw new ArgumentException(errorMessage, "version");
        }

        /// <summary>
        /// Fills the arguments object.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="scenario">The scenario.</param>
        private void FillArgumentsObject(string host, ScenarioModel scenario)
        {
            // Null when Load failed; then only Host and StartTime are set.
            if (scenario != null)
            {
                // Scenario "Login" running on managed thread 7 gets the Id "Login[7]".
                _scenarioArgs.Id = string.Format("{0}[{1}]", scenario.Name, Thread.CurrentThread.ManagedThreadId);
                _scenarioArgs.Name = scenario.Name;
                _scenarioArgs.Type = scenario.Type;
                _scenarioArgs.RequestsCount = scenario.Requests != null ? scenario.Requests.Count : 0;
            }
            _scenarioArgs.Host = host;
            // Set on every call, so on the failure paths StartTime is the time of the failure
            // rather than of the load.
            _scenarioArgs.StartTime = DateTime.Now;
        }

        ///  <summary>
        /// Executes the scenario requests
        ///  </summary>
        ///  <param name="options">Options for execution;</param>
        ///  <param name="requests">The requests.</param>
        ///  <param name="cookieContainer">The cookies intances container.</param>
        private void ExecuteRequests(Model.ExecutionOptions.OptionsModel options, IEnumerable<ScenarioSectionModel> requests, CookieContainer cookieContainer)
        {
            // Options must be on the action manager before the first Execute call.
            _actionManager.Options = options;
            foreach (var singleRequest in requests)
            {
                // Rewrites the scenario model's input params in place before the request model is
                // built from it.
                TransformQuickLogin(singleRequest);
                var request = new Model.Request.RequestModel(options.Host, singleRequest, cookieContainer, options.IterationModel.RequestTimeout);
                // An exception here ends the loop, so the remaining requests are not sent.
                var response = _actionManager.Execute(request, _varContainer);
                // Runs after each request; a later case-creating action overwrites the id and rad
                // number from an earlier one.
                GetIdCase(response, singleRequest);
            }
        }

        /// <summary>
        /// Gets the case identifier and its RAD number.
        /// </summary>
        /// <param name="response">The response with the CaseId.</param>
        /// <param name="singleRequest">The matching request.</param>
        private void GetIdCase(Model.Request.ResponseModel response, ScenarioSectionModel singleRequest)
        {
            // Actions are matched case-insensitively here, unlike in TransformQuickLogin.
            switch (singleRequest.Action.ToUpperInvariant())
            {
                case "NEWCASE":
                case "CREATENEWCASE":
                    // Tries "IdCase" first, then "idCase". If the value is missing or not a
                    // number, TryParse sets _idCase to 0.
                    var idCaseReq = response.Query("IdCase")
                                    ?? response.Query("idCase");
                    _radNumber = response.Query("radNumber");
                    int.TryParse(idCaseReq, out this._idCase);
                    break;
                case "STARTPROCESS":
                    var idCase = response.Query("caseInfo.idCase");
                    _radNumber = response.Query("radNumber");
                    int.TryParse(idCase, out this._idCase);
                    break;
                case "CREATECASES":
                    // Reads the process id and rad number from a SOAP response; the id is parsed
                    // the same way as in the other cases.
                    var processId = response.Query("soap:Envelope.soap:Body..processes.process.processId");
                    _radNumber = response.Query("soap:Envelope.soap:Body..processes.process.processRadNumber");
                    int.TryParse(processId, out _idCase);
                    break;
                default:
                    break;
            };

        }

        private void TransformQuickLogin(ScenarioSectionModel request)
        {
            var isQuickLogin = request.Action == "QUICKLOGIN"
                               && request.Url == "Rest/Users/QuickLogin"
                               && request.InputParams.ContainsKey("userName");

            if (isQuickLogin)
            {
                var userName = request.InputParams["userName"];
                if (userName.IndexOf(@"\", StringComparison.Ordinal) > 0)
                {
                    var user = userName.Split(new[] { @"\" }, StringSplitOptions.None);
                    if (user.Length == 2)
                    {
                        request.InputParams["domain"] = user[0];
                        request.InputParams["user"] = user[1];
                    }
                }
                else
                {
                    request.InputParams["domain"] = "domain";
                    request.InputParams["user"] = userName;
                }

                // userName is removed in every matched case, even when neither domain nor user was
                // set.
                request.InputParams.Remove("userName");
            }
        }

        #endregion Private Methods

        #region Event Handlers

        /// <summary>
        /// Tags the request with the scenario name and overwrites the scenario's Error. Error
        /// "Timeout" with request count 3 becomes "Timeout", a newline, then "Request Number: 3"; a
        /// count of 0 shows "UNDEFINED".
        /// </summary>
        private void ActionManagerRequestFailed(object sender, RequestEventArgs args)
        {
            args.Scenario = _scenarioArgs.Name;
            _scenarioArgs.Error = string.Format(
                "{0}{2}Request Number: {1}",
                args.Error,
                args.RequestCount == 0 ? "UNDEFINED" : args.RequestCount.ToString(CultureInfo.InvariantCulture),
                Environment.NewLine);

            OnRequestFailed(args);
        }

        /// <summary>
        /// Adds the scenario name before relaying, so subscribers can tell which scenario the
        /// request belonged to.
        /// </summary>
        private void ActionManagerRequestCompleted(object sender, RequestEventArgs args)
        {
            args.Scenario = _scenarioArgs.Name;
            OnRequestCompleted(args);
        }

        #endregion Event Handlers

        #region Event Aggregators
        /// <summary>
        /// Handles the <see cref="E:ScenarioStarted" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ScenarioEventArgs"/> instance containing the event data.</param>
        protected virtual void OnScenarioStarted(ScenarioEventArgs e)
        {
            if (ScenarioStarted != null)
            {
                ScenarioStarted(this, e);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:ScenarioCompeted" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ScenarioEventArgs"/> instance containing the event data.</param>
        protected virtual void OnScenarioCompleted(ScenarioEventArgs e)
        {
            if (ScenarioCompleted != null)
            {
                ScenarioCompleted(this, e);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:ScenarioFailed" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ScenarioEventArgs"/> instance containing the event data.</param>
        protected virtual void OnScenarioFailed(ScenarioEventArgs e)
        {
            if (ScenarioFailed != null)
            {
                ScenarioFailed(this, e);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:RequestCompleted" /> event.
        /// </summary>
        /// <param name="e">The <see cref="RequestEventArgs"/> instance containing the event data.</param>
        protected virtual void OnRequestCompleted(RequestEventArgs e)
        {
            if (RequestCompleted != null)
            {
                RequestCompleted(this, e);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:RequestFailed" /> event.
        /// </summary>
        /// <param name="e">The <see cref="RequestEventArgs"/> instance containing the event data.</param>
        protected virtual void OnRequestFailed(RequestEventArgs e)
        {
            if (RequestFailed != null)
            {
                RequestFailed(this, e);
            }
        }
        #endregion Event Aggregators
    }
}

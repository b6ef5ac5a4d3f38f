/*
 * Exposes the recorder web operations: saving a recorded scenario to a .test file and running a
 * scenario through the auto-testing facade. One instance serves every call, so the fields that the
 * facade event handlers set are shared between requests. RunScenario clears the request list and
 * the error, calls the facade, and then reads what the ScenarioFailed, RequestCompleted and
 * ScenarioCompleted handlers stored in the meantime. Progress and failures are reported as text
 * through RecorderResponse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.Recorder;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Newtonsoft.Json;

namespace Prirenor.AutoTesting.UI.RecorderService
{
    /// <summary>
    /// A ServiceHost built from an existing instance, as ServiceLauncher does, requires Single
    /// mode; it also means every call shares this object's fields.
    /// </summary>
    [ServiceBehavior (InstanceContextMode = InstanceContextMode.Single)]
    internal class RecorderService : IRecorderService
    {
     #region Fields
        private readonly AutoTestingApplication _app;
        private readonly IAutoTestingFacade _autotestingFacade;
        /// <summary>
        /// Raw recorded-request strings from RequestCompleted during the current run, joined into a
        /// JSON array by SerializeRequests.
        /// </summary>
        private readonly List<string> _executedRequests = new List<String>();
        /// <summary>
        /// Failure text from the last ScenarioFailed event; RunScenario resets it to null before
        /// each run.
        /// </summary>
        private string _error;
        /// <summary>
        /// Case id from the last ScenarioCompleted event, returned as IdCase by RunScenario.
        /// </summary>
        private string _executedIdCase;

    #endregion

        #region Events

        public event EventHandler<RecorderEventArgs> RecorderResponse;

        #endregion

        #region Constructor
        
       public RecorderService (AutoTestingApplication app)
       {
           _app = app;
           _autotestingFacade = app.AutoTestingFacade;
           _autotestingFacade.ScenarioStarted += AutotestingFacadeOnScenarioStarted;
           _autotestingFacade.ScenarioCompleted += AutoTestingFacadeScenarioCompleted;
           _autotestingFacade.RequestCompleted += AutotestingFacadeOnRequestCompleted;
           _autotestingFacade.ScenarioFailed += AutoTestingFacadeScenarioFailed;
       }
    #endregion

        #region IRecorderService Members

        /// <summary>
        /// Saves a recorded scenario and returns its file name and full path. Errors inside the try
        /// are reported through RecorderResponse and rethrown unchanged; a failure reading
        /// AutoTestingFilesPath happens before the try and is not reported.
        /// </summary>
        public SendRecordedRequestsModel SendRecordedRequests (String header, String requests)
        {
            OnScenarioSaving ();
            AddAccessControlHeader ();

            var autoTestingFilesPath = Utils.ReadConfigurationSetting ("AutoTestingFilesPath");
            try
            {
                ScenarioHeaderModel scenarioHeaderModel;
                // With no header the scenario is named TestScenario and typed Unsaved; otherwise
                // the header must be JSON for ScenarioHeaderModel.
                if (string.IsNullOrEmpty (header))
                {
                    scenarioHeaderModel = new ScenarioHeaderModel
                    {
                        Name = "TestScenario",
                        Type = ScenarioType.Unsaved
                    };
                }
                else
                {
                    scenarioHeaderModel = JsonConvert.DeserializeObject<ScenarioHeaderModel> (header);
                }

                // A local-time stamp makes the name unique per second: a name Login becomes Login_
                // followed by the yyyyMMdd_HHmmss stamp, and then .test.
                var scenarioNameWithTime = scenarioHeaderModel.Name + "_" + DateTime.Now.ToString ("yyyyMMdd_HHmmss");

                var optionsModel = GetOptionsModel(_app.AutoTestingOptions);
                var scenario = _autotestingFacade.BuildScenario(scenarioHeaderModel, requests, optionsModel);
                var scenarioFileName = scenarioNameWithTime + ".test";
                // Path.GetFileName drops any directory or drive part, so a name such as sub\Login
                // yields a shorter string that no longer matches, and the call is rejected before
                // anything is written. This check runs after BuildScenario, so the facade work is
                // already done.
                if (!string.Equals (Path.GetFileName (scenarioFileName), scenarioFileName, StringComparison.Ordinal))
                {
                    throw new ArgumentException ("The scenario name must not contain folder or drive parts.", "header");
                }
                var scenarioFilePath = Path.Combine (autoTestingFilesPath, scenarioFileName);
                // Append is false, so an existing file with the same name is overwritten.
                using (var scenarioFile = new StreamWriter (scenarioFilePath, false))
                {
                    scenarioFile.WriteLine (scenario);
                }

                OnScenarioSaved(scenarioFilePath, scenarioNameWithTime);

                var responseRecordedRequestsModel = new SendRecordedRequestsModel
                {
                    FileName = scenarioFileName,
                    Location = scenarioFilePath
                };

            return responseRecordedRequestsModel;
            }
            catch (Exception ex)
            {
                OnError ("Error when saving scenario.", ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the host and both log folders from the application options; IterationModel is
        /// left unset for building.
        /// </summary>
        private OptionsModel GetOptionsModel (AutoTestingOptions autoTestingOptions)
        {
            var optionsModel = new OptionsModel
            {
                Host = autoTestingOptions.HostUrl,
                FolderForExecutionLog = autoTestingOptions.FolderForExecutionLog,
                FolderForRecordingLog = autoTestingOptions.FolderForRecordingLog
            };

            return optionsModel;
        }

        /// <summary>
        /// Runs one scenario once on one thread, stopping at its first error, against the UrlBase
        /// setting rather than the options' host. Exceptions are caught and returned in Value
        /// instead of being thrown.
        /// </summary>
        public RunScenarioResponseModel RunScenario (String scenario)
        {
            OnScenarioRunning ();
            AddAccessControlHeader();

             var urlBase = Utils.ReadConfigurationSetting("UrlBase");

            var scenarios = new[] { scenario };
            var iterationModel = new SequentialOptionsModel
            {
                ContinueOnError = false,
                Loops = 1,
                Threads = 1
            };
            var optionsModel = new OptionsModel
            {
                IterationModel = iterationModel,
                Host = urlBase
            };
            // Value stays empty on success, takes the ScenarioFailed text when that event fired,
            // or takes the exception message when the facade threw.
            var valueResponse = string.Empty;
            // Cleared before the run because the single instance keeps them from the previous
            // call.
            _error = null;
            _executedRequests.Clear();
            
            try
            {
                _autotestingFacade.RunScenario(scenarios, optionsModel);
                // The facade's events must have fired before this line for _error to be seen here.
                if (!string.IsNullOrEmpty(_error))
                {
                    valueResponse = _error;
                }
                OnScenarioRunned ();    
            
            }
            catch (Exception ex)
            {
                valueResponse = ex.Message;
                OnError ("Error when running scenario.", ex);                            
            }
            

            var serializedRequest = SerializeRequests();

            // Type is success on every path, so only a non-empty Value marks a failed run.
            return new RunScenarioResponseModel
            {
                Type = "success",
                Action = "SCENARIOEXECUTION",
                Value = valueResponse,
                IdCase = _executedIdCase,
                Requests = serializedRequest
            };
        }

        /// <summary>
        /// Adds the CORS, cache and JSON content-type headers. Outside a web operation there is no
        /// outgoing response, so the method returns without effect. A Max-Age of 1728000 seconds
        /// lets browsers cache the preflight answer for 20 days.
        /// </summary>
        public void AddHeaders()
        {
            if (WebOperationContext.Current == null) return;

            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Methods", "POST, GET, OPTIONS");
            WebOperationContext.Current.OutgoingResponse.Headers.Add(
                "Access-Control-Allow-Headers", "Content-Type, Accept, Authorization, X-Requested-With");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Cache-Control", "no-cache");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("content-type", "application/json; charset=utf-8");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Max-Age", "1728000");
        }


        /// <summary>
        /// Joins the stored strings with commas inside brackets, inserting each one as is, so each
        /// must already be valid JSON. Two entries {"a":1} and {"b":2} give [{"a":1},{"b":2}]; no
        /// entries give [].
        /// </summary>
        private string SerializeRequests()
        {
            var builder = new StringBuilder("[");
            foreach (var requests in _executedRequests)
            {
                builder.Append(requests+",");
            }
            if (_executedRequests.Count > 0)
            {
                // Removes the trailing comma left by the loop; it is skipped when the list is
                // empty so the opening bracket survives.
                builder.Remove(builder.Length-1,1);
            }
            builder.Append("]");
            return builder.ToString();
        }
    
        private void OnScenarioSaved (string filePath, string scenarioName)
        {
            if (RecorderResponse != null)
            {
                var output = new StringBuilder();
                output.AppendLine ("Scenario saved successfully.");
                output.AppendFormat ("File: {0}. Location: {1}", scenarioName, filePath);
                output.AppendLine();
                output.AppendLine();

                RecorderResponse (this, new RecorderEventArgs (output.ToString ()));
            }
        }

        private void OnScenarioSaving ()
        {
            if (RecorderResponse != null)
            {
                RecorderResponse (this, new RecorderEventArgs ("Preparing to save scenario...."));
            }
        }

        private void OnScenarioRunning()
        {
            if (RecorderResponse != null)
            {
                RecorderResponse(this, new RecorderEventArgs("Preparing to run scenario...."));
            }
        }

        private void OnScenarioStarted (string scenarioName, string host)
        {
            // Placeholder {2} is the newline, so the host is printed on the line after the
            // scenario name.
            var output = string.Format ("Running scenario {0} {2} Host:  {1} ", scenarioName, host, Environment.NewLine);

            if (RecorderResponse != null)
            {
                RecorderResponse (this, new RecorderEventArgs (output));
            }
        }

        private void OnScenarioRunned()
        {
            if (RecorderResponse != null)
            {
                RecorderResponse(this, new RecorderEventArgs("Scenario runned successfully."));
            }
        }

        private void OnError (string errorMessage, Exception exception)
        {
            var output = errorMessage + "Error: " + exception.Message;

            if (RecorderResponse != null)
            {
                RecorderResponse (this, new RecorderEventArgs (output));
            }
        }

        private void AutotestingFacadeOnScenarioStarted (object sender, ScenarioEventArgs args)
        {
            OnScenarioStarted (args.Name, args.Host);
        }

        /// <summary>
        /// Collects each request as the facade completes it, in arrival order, for the RunScenario
        /// response.
        /// </summary>
        private void AutotestingFacadeOnRequestCompleted(object sender, RequestEventArgs args)
        {
            _executedRequests.Add(args.RecordedRequest);
        }


        private void AutoTestingFacadeScenarioCompleted (object sender, ScenarioEventArgs args)
        {
            // Kept for the RunScenario response; invariant culture keeps the text independent of
            // the machine's number format.
            _executedIdCase = args.IdCase.ToString(CultureInfo.InvariantCulture);
            var output = string.Format ("Scenario executed successfully. IdCase: {0}", _executedIdCase);

            if (RecorderResponse != null)
            {
                RecorderResponse (this, new RecorderEventArgs (output));
            }
        }

        private void AutoTestingFacadeScenarioFailed (object sender, ScenarioEventArgs args)
        {
            // RunScenario returns this text as Value.
            _error = args.Error;
            
            var output = string.Format("There was an error while executing the scenario. Error: {0}", _error);

            if (RecorderResponse != null)
            {
                RecorderResponse(this, new RecorderEventArgs(output));
            }
        }

        /// <summary>
        /// Adds only the allow-origin header, at the start of both operations, so browser pages
        /// from other origins can read the reply; it does nothing outside a web operation.
        /// </summary>
        private static void AddAccessControlHeader()
        {
            if (WebOperationContext.Current == null) return;

            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
        }

        #endregion
    }
}

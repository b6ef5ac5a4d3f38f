/*
 * Turns a recorded data string into a ScenarioModel. Build registers the log folders, stamps a log
 * name and rejects empty data, then ParseScenario loads the recorded requests, logs each one and
 * picks a request builder from its service type. GETSUMMARY entries produce no sections; they only
 * set a task name that later requests inherit until a LOAD request clears it. A single targetOrder
 * counter is passed by reference to every builder, so orders keep rising across requests. Any
 * failure is logged under the current log name and rethrown.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Builder.RequestBuilders;
using Prirenor.AutoTesting.Scenario.Logger;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.Log;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Builder
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class ScenarioBuilder : IScenarioBuilder
    {
        private readonly Contracts.Logger.ILog _logger;
        private readonly IRequestBuilderFactory _builderFactory;
        private readonly IPathProvider _pathProvider;
        /// <summary>
        /// Set at the start of each Build call and used as the log name for every Info and Error
        /// entry written during that build.
        /// </summary>
        private string _logName;

        public ScenarioBuilder(ILogFactory logFactory, IRequestBuilderFactory builderFactory, IPathProvider pathProvider)
        {
            // The logger kind comes from the AutoTesting.Log.Type setting, with LoggerType.Simple
            // passed as the fallback value.
            _logger = logFactory.GetInstance(Utils.ReadConfigurationSetting("AutoTesting.Log.Type", LoggerType.Simple));
            _builderFactory = builderFactory;
            _pathProvider = pathProvider;
            // Must run after _logger is assigned, because it checks the logger's concrete type.
            RegisterLogTypes();
        }

        public ScenarioModel Build(OptionsModel options, ScenarioHeaderModel header, string data)
        {
            // Paths are registered before validation, so they are set even when the data turns out
            // to be empty.
            SetupPaths(options);
            // Uses local time down to the second, in the form RecordedData_yyyyMMdd_HHmmss, so two
            // builds in the same second share one log name.
            _logName = "RecordedData_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            try
            {
                // Null and empty data both land here; the exception is caught below, logged and
                // rethrown.
                if (string.IsNullOrEmpty(data))
                {
                    throw new ArgumentException("There is no data to process");
                }

                return ParseScenario(header, data);
            }
            catch (Exception ex)
            {
                // An empty ScenarioLogModel is logged next to the exception, and the bare throw
                // keeps the original stack trace.
                _logger.Error(_logName, new ScenarioLogModel(), ex);
                throw;
            }
        }

        private ScenarioModel ParseScenario(ScenarioHeaderModel header, string detail)
        {
            var results = new List<ScenarioSectionModel>();
            var recordedData = ResponseDataModel.Load(detail);

            // Carries state across loop iterations: set by a GETSUMMARY entry and cleared after a
            // LOAD request.
            var taskName = string.Empty;
            //Work around: Increment the order to avoid errors for duplicate entries
            int targetOrder = 0;

            foreach (var recordedRequest in recordedData)
            {
                LogRecordedData(recordedRequest);

                // Set the right builder in case the user is doin a work Action
                BuilderType builderType;
                // Case-sensitive match: CREATECASES maps to the SOAP builder, MULTIACTION to the
                // multi-action builder, and any other value to the simple builder.
                if (recordedRequest.ServiceType == "CREATECASES")
                {
                    builderType = BuilderType.SoapRequest;
                }
                else
                {
                    builderType = recordedRequest.ServiceType == "MULTIACTION"
                                        ? BuilderType.MultiActionRequest
                                        : BuilderType.SimpleRequest;
                }

                // A GETSUMMARY entry adds no sections; it only supplies the task name for the
                // requests that follow it.
                if (recordedRequest.ServiceType.Equals("GETSUMMARY"))
                {
                    taskName = GetTaskNameFromSummary(recordedRequest);
                }
                else
                {
                    var builder = _builderFactory.GetInstance(builderType);
                    // A name taken from an earlier summary takes precedence over the request's own
                    // TaskName.
                    var currentTask = GetTaskNameFromRequest(taskName, recordedRequest);
                    // targetOrder goes in by reference, so each builder continues numbering from
                    // where the previous one stopped.
                    var scenarioSections = builder.BuildRequest(currentTask, recordedRequest, ref targetOrder);
                    results.AddRange(scenarioSections);

                    //Reset the task name after a load
                    taskName = recordedRequest.ServiceType.Equals("LOAD") ? string.Empty : taskName;
                }
            }

            // The version is always 1.2, whatever the header says.
            return new ScenarioModel
            {
                Name = header.Name,
                Type = header.Type,
                Version = Version.Parse("1.2"),
                Requests = results
            };
        }

        /// <summary>
        /// Has a side effect: a null Response is replaced with an empty JObject, so later code
        /// reading Response finds an object.
        /// </summary>
        private void LogRecordedData(ResponseDataModel recorderRequest)
        {
            if (recorderRequest == null)
            {
                return;
            }

            if (recorderRequest.Response == null)
            {
                recorderRequest.Response = new JObject();
            }

            var recordingRequest = new RecordingRequestLogModel
            {
                Data = recorderRequest.Data,
                Method = recorderRequest.Method,
                Response = recorderRequest.Response.ToString(),
                ServiceType = recorderRequest.ServiceType,
                Success = recorderRequest.Success,
                Url = recorderRequest.Url
            };
            _logger.Info(_logName, recordingRequest);
        }

        private string GetTaskNameFromSummary(ResponseDataModel requestData)
        {
            var taskName = string.Empty;

            // Expects the response to hold a currentState value that parses as a JSON array; an
            // empty array yields an empty task name.
            var currentState = JArray.Parse(requestData.Response["currentState"].ToString());
            if (currentState.Count > 0)
            {
                taskName = currentState[0]["state"].ToString();
            }

            return taskName;
        }

        private string GetTaskNameFromRequest(string taskName, ResponseDataModel requestData)
        {
            // For example, an empty taskName with request TaskName "Review" returns "Review",
            // while taskName "Approve" is returned unchanged whatever the request holds.
            if (string.IsNullOrEmpty(taskName) && !string.IsNullOrEmpty(requestData.TaskName))
            {
                return requestData.TaskName;
            }

            return taskName;
        }

        private void SetupPaths(OptionsModel options)
        {
            _pathProvider.RegisterPath("execution", options.FolderForExecutionLog);
            _pathProvider.RegisterPath("recording", options.FolderForRecordingLog);
        }

        /// <summary>
        /// In case the logger provided implements CSV, fix the association with Log Model classes
        /// </summary>
        private void RegisterLogTypes()
        {
            //Most of the time, only CSV loggers require a Model of type in order to write. They need to be registered
            var type = _logger as CsvLogger;
            // Only a CsvLogger needs its model types registered; any other logger is left as it
            // is.
            if (type == null)
            {
                return;
            }
            type.RegisterType<RecordingRequestLogModel>();
            type.RegisterType<ScenarioLogModel>();
        }
    }
}

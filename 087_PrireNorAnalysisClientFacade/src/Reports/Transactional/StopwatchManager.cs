/*
 * Creates, updates, deletes and lists the current user's stopwatches and keeps their instances in
 * step. Save and Update resolve task and workflow ids from the GUIDs the client sends and convert
 * the SLA to minutes. They reject a name that already exists for the user in that workflow, and
 * after a successful write they rebuild the stopwatch's instances. Both return a serialized
 * SensorResponse. Delete drops the instances before the definition, and Load returns stopwatches
 * grouped under one entry per workflow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.BusinessEntities.Analysis;
using System.Linq;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Registered as a singleton, so one instance serves every call; it holds only the injected
    /// services and keeps no per-call state.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class StopwatchManager : IStopwatchManager
    {
        private readonly IConfigurationService _configurationService;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ILocalizationManager _localizationManager;

        public StopwatchManager(IConfigurationService configurationService, IMetadataHelper metadataHelper, ILocalizationManager localizationManager)
        {
            this._configurationService = configurationService;
            _metadataHelper = metadataHelper;
            _localizationManager = localizationManager;
        }

        public string Save(SensorParameters parameters, ICredential credential)
        {
            var result = new SensorResponse(); 

            //Get Ids already existing in guids
            int watchFrom = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTaskFrom);
            int watchTo = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTaskTo);
            // The workflow comes from the To task's GUID and is used only to scope the
            // duplicate-name check.
            int workflow = _metadataHelper.GetWorkflowIdFromGuid(parameters.SensorItem.GuidTaskTo);
            double hours = WorkingTimeSchemaHelper.GetHoursDayWithSchema(null);

            // The SLA is stored in minutes, with one day counting as the schema's working hours. 1
            // day, 2 hours and 30 minutes at 8 hours gives 480 + 120 + 30 = 630. A missing SlaDate
            // gives 0.
            Stopwatch stopwatch = new Stopwatch
            {
                IdUser = credential.UserId,
                Name = parameters.SensorItem.Name,
                DisplayName = parameters.SensorItem.DisplayName,
                Description = parameters.SensorItem.Description,
                IdTaskFrom = watchFrom,
                IdTaskTo = watchTo,
                SLA = parameters.SensorItem.SlaDate == null
                          ? 0
                          : Convert.ToInt32(((parameters.SensorItem.SlaDate.Day * hours) * 60) + (parameters.SensorItem.SlaDate.Hours * 60) + (parameters.SensorItem.SlaDate.Minutes))
            };

            // A name that is already taken stops the save with a message and Result false, and
            // nothing is written.
            if (_metadataHelper.StopWatchNameExists(stopwatch.Name, credential.UserId, workflow))
            {
                result.Message = "stopwatch name already exists";
                result.Result = false;
            }
            else
            {
                // A positive id means the write succeeded, and only then are instances rebuilt.
                // Because the rebuild deletes first, the stopwatch starts from a clean set.
                int id = DataContext.Analysis.CreateOrUpdateStopwatch(stopwatch);

                if (id > 0)
                {
                    //-- regenerate instances of the new stopwatch
                    var rebuilder = new StopwatchBuildInstances();
                    rebuilder.RebuildInstances(id);

                    result.Result = true;
                }
                else
                {
                    result.Result = false;
                }
            }

            // The response is returned as a compact JSON string, not as an object.
            return JsonConvert.SerializeObject(result, Formatting.None);
        }

        /// <summary>
        /// Works like Save but carries the existing Id, and the name check also receives that id.
        /// </summary>
        public string Update(SensorParameters parameters, ICredential credential)
        {
            var result = new SensorResponse();
            //Get Ids already existing in guids
            int watchFrom = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTaskFrom);
            int watchTo = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTaskTo);
            int workflow = _metadataHelper.GetWorkflowIdFromGuid(parameters.SensorItem.GuidTaskTo);
            double hours = WorkingTimeSchemaHelper.GetHoursDayWithSchema(null);

            Stopwatch stopwatch = new Stopwatch()
            {
                Id = parameters.SensorItem.Id,
                IdUser = credential.UserId,
                Name = parameters.SensorItem.Name,
                DisplayName = parameters.SensorItem.DisplayName,
                Description = parameters.SensorItem.Description,
                IdTaskFrom = watchFrom,
                IdTaskTo = watchTo,
                SLA = parameters.SensorItem.SlaDate == null
                          ? 0
                          : Convert.ToInt32(((parameters.SensorItem.SlaDate.Day * hours) * 60) + (parameters.SensorItem.SlaDate.Hours * 60) + (parameters.SensorItem.SlaDate.Minutes))
            };

            if (_metadataHelper.StopWatchNameExists(stopwatch.Name, credential.UserId, workflow, parameters.SensorItem.Id))
            {
                result.Message = "stopwatch name already exists";
                result.Result = false;
            }
            else
            {
                int id = DataContext.Analysis.CreateOrUpdateStopwatch(stopwatch);

                if (id > 0)
                {
                    //-- regenerate instances of the new stopwatch
                    var rebuilder = new StopwatchBuildInstances();
                    // Every instance is replaced, because changed From or To tasks alter which
                    // cases and dates belong to the stopwatch.
                    rebuilder.RebuildInstances(id);

                    result.Result = true;
                }
                else
                {
                    result.Result = false;
                }
            }

            return JsonConvert.SerializeObject(result, Formatting.None);
        }

        /// <summary>
        /// Instances are removed before the stopwatch definition. Result is set to true without
        /// inspecting either call.
        /// </summary>
        public string Delete(int sensorId)
        {
            var rebuilder = new StopwatchBuildInstances();
            rebuilder.RemoveInstances(sensorId);

            DataContext.Analysis.DeleteStopwatch(sensorId);

            var result = new SensorResponse() { Result = true };
            return JsonConvert.SerializeObject(result, Formatting.None);
        }

        public SensorListModel Load(ICredential credential)
        {
            SensorListModel result = new SensorListModel();
            // The provider is disposed when the listing ends, and @idUser limits the rows to the
            // caller's stopwatches.
            using (IDataProvider provider = this._configurationService.GetDataProvider())
            {
                provider.AddParameter("@idUser", EDataType.Int, 4, credential.UserId);

                // Starts as a boxed -1 so the first row opens a process entry. Equals compares the
                // boxed values by value, and a new entry is added each time idWorkflow changes.
                // That relies on the ORDER BY keeping each workflow's rows together.
                object currentWorkflow = -1;
                string query = "   SELECT "
                             + "        sw.idCustomPhase, sw.cphName, sw.cphDisplayName, sw.cphDescription, sw.cphSLA, sw.idTaskFrom,t1.guidTask guidTaskFrom,t1.tskDisplayName taskFromName, "
                             + "        sw.idTaskTo, t2.guidTask guidTaskTo, t2.tskDisplayName taskToName, wfc.wfclsDisplayName, w.wfVersion, w.idWorkflow, wfc.idWfClass,  wfc.guidWfClass "
                             + "    FROM GRCUSTOMPHASE sw "
                             + "    INNER JOIN TASK t1 ON t1.idTask = sw.idTaskFrom "
                             + "    INNER JOIN TASK t2 ON t2.idTask = sw.idTaskTo "
                             + "    INNER JOIN WORKFLOW w ON t1.idWorkflow = w.idWorkflow "
                             + "    INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass "
                             + "    WHERE sw.idUser = @idUser "
                             + "    ORDER BY wfclsDisplayName, w.idWorkflow, cphName ";

                DataTable dt = provider.RunQuery(query, "DATA").Tables["DATA"];

                List<SensorItem> sensors = new List<SensorItem>();
                foreach (DataRow row in dt.Rows)
                {
                    var idWorkflow = Convert.ToInt32(row["idWorkflow"]);

                    if (!Equals(currentWorkflow, idWorkflow))
                    {
                        currentWorkflow = idWorkflow;
                        // The process name is localized through the class GUID, with
                        // wfclsDisplayName passed along, then " v" and the version are appended,
                        // for example "Claims v3".
                        var proccessItem = new SensorProcessItem
                        {
                            Id = idWorkflow,
                            Name = _localizationManager.GetResourceCatalog(new Guid(row["guidWfClass"].ToString()), "DisplayName", row["wfclsDisplayName"].ToString()) + " v" + row["wfVersion"]
                        };

                        result.Items.Add(proccessItem);
                    }

                    // Sla keeps the raw minutes, while SlaDate holds the same value through
                    // SlaModel.Load. Type is always "stopwatch".
                    var sensorItem = new SensorItem
                    {
                        Id = Convert.ToInt32(row["idCustomPhase"]),
                        Name = row["cphName"].ToString(),
                        DisplayName = row["cphDisplayName"].ToString(),
                        Description = row["cphDescription"].ToString(),
                        IdTaskFrom = Convert.ToInt32(row["idTaskFrom"]),
                        GuidTaskFrom = row["guidTaskFrom"].ToString(),
                        IdTaskTo = Convert.ToInt32(row["idTaskTo"]),
                        GuidTaskTo = row["guidTaskTo"].ToString(),
                        Sla = Convert.ToInt32(row["cphSLA"]),
                        SlaDate = SlaModel.Load(Convert.ToInt32(row["cphSLA"])),
                        IdWorkflow = idWorkflow,
                        Type = "stopwatch"
                    };

                    sensors.Add(sensorItem);
                }

                // Sensors are attached after the loop by matching each sensor's IdWorkflow to the
                // process Id.
                foreach (var processItem in result.Items)
                {
                    processItem.Sensors = sensors.Where(item => item.IdWorkflow == processItem.Id).ToList();
                }
            }

            return result;
        }
    }
}

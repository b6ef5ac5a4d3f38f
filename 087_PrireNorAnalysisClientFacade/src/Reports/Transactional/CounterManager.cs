/*
 * Stores, removes and lists the counters a user defines on workflow tasks. Save and Update resolve
 * the task and workflow ids from the task's guid and refuse a name the name check reports as taken
 * for that user and workflow. Otherwise they write the counter, and both return a JSON
 * SensorResponse. Load reads all of the user's counters in one query and groups them under one
 * process item per workflow. The instance is registered as a singleton and keeps only injected
 * services, so calls share no mutable state.
 */
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Analysis;
using Newtonsoft.Json;
using System.Data;
using System.Globalization;
using Prirenor.Injection.Attributes;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using Prirenor.DA.Defs;
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class CounterManager : ICounterManager
    {
        private readonly IConfigurationService _configurationService;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ILocalizationManager _localizationManager;

        public CounterManager(IConfigurationService configurationService, IMetadataHelper metadataHelper,
            ILocalizationManager localizationManager)
        {
            _configurationService = configurationService;
            _metadataHelper = metadataHelper;
            _localizationManager = localizationManager;
        }

        public string Save(SensorParameters parameters, ICredential credential)
        {
            var response = new SensorResponse();
            var taskId = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTask);
            var idWorkflow = _metadataHelper.GetWorkflowIdFromGuid(parameters.SensorItem.GuidTask);

            // Id is left at its default here, whereas Update copies it from the request.
            var item = new Counter
            {
                IdUser = credential.UserId,
                Name = parameters.SensorItem.Name,
                DisplayName = parameters.SensorItem.DisplayName,
                Description = parameters.SensorItem.Description,
                IdTask = taskId,
            };

            // On a name clash nothing is written, and Result is false with a message. Otherwise
            // Result is true only when CreateOrUpdateCounter reports at least one affected row.
            if (_metadataHelper.CounterNameExists(item.Name, credential.UserId, idWorkflow))
            {
                response.Message = "counter name already exists";
                response.Result = false;
            }
            else
            {
                var affectedRows = Prirenor.DataServices.DataContext.Analysis.CreateOrUpdateCounter(item);
                response.Result = affectedRows > 0;
            }

            string result = JsonConvert.SerializeObject(response, Formatting.None);
            return result;
        }

        public string Update(SensorParameters parameters, ICredential credential)
        {
            var response = new SensorResponse();

            int taskId = _metadataHelper.GetTaskIdFromGuid(parameters.SensorItem.GuidTask);
            int idWorkflow = _metadataHelper.GetWorkflowIdFromGuid(parameters.SensorItem.GuidTask);

            var item = new Counter
            {
                Id = parameters.SensorItem.Id,
                IdUser = credential.UserId,
                Name = parameters.SensorItem.Name,
                DisplayName = parameters.SensorItem.DisplayName,
                Description = parameters.SensorItem.Description,
                IdTask = taskId,
            };

            // Unlike Save, the name check also receives the counter's own Id.
            if (_metadataHelper.CounterNameExists(item.Name, credential.UserId, idWorkflow,  parameters.SensorItem.Id))
            {
                response.Message = "counter name already exists";
                response.Result = false;
            }
            else
            {
                int affectedRows = Prirenor.DataServices.DataContext.Analysis.CreateOrUpdateCounter(item);
                response.Result = affectedRows > 0;
            }

            var result = JsonConvert.SerializeObject(response, Formatting.None);
            return result; ;
        }

        /// <summary>
        /// Result is always true once DeleteCounter returns; the id is passed through as given and
        /// the caller's credential is not consulted.
        /// </summary>
        public string Delete(int sensorId)
        {
            Prirenor.DataServices.DataContext.Analysis.DeleteCounter(sensorId);
            var response = new SensorResponse() { Result = true };
            var result = JsonConvert.SerializeObject(response, Formatting.None);
            return result;
        }


        public SensorListModel Load(ICredential credential)
        {
            // Rows are ordered by class display name and then counter name, not by workflow id.
            // Versions of one class share a display name, so their rows can interleave.
            const string sql = @" SELECT
	                                 c.idCounter, c.counterName, c.counterDisplayName, c.counterDescription,
                                     c.idTask, t.guidTask guidTask, t.tskDisplayName taskName, 
                                     wfc.wfclsDisplayName, w.wfVersion, w.idWorkflow, wfc.idWfClass, wfc.guidWfClass 
                                 FROM GRCOUNTER c 
                                 INNER JOIN TASK t ON t.idTask = c.idTask 
                                 INNER JOIN WORKFLOW w ON t.idWorkflow = w.idWorkflow 
                                 INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass 
                                 WHERE c.idUser = @idUser 
                                 ORDER BY wfc.wfclsDisplayName, counterName ";

            SensorListModel ListModel = new SensorListModel();

            // The data provider is disposed when the using block ends, after grouping has
            // finished.
            using (var helper = _configurationService.GetDataProvider())
            {
                helper.AddParameter("@idUser", EDataType.Int, 4, credential.UserId);
                DataTable data = helper.RunQuery(sql, "DATA").Tables["DATA"];
                // lastWorkflowId skips the list search for consecutive rows of the same workflow.
                // FindIndex still catches a workflow that reappears after another, so each
                // workflow gets exactly one process item. Example: rows for workflows 7, 8, 7 add
                // items 7 and 8 only.
                var lastWorkflowId = -1;

                var itemsToIterate = new List<SensorItem>();

                foreach (DataRow dr in data.Rows)
                {
                    var currentWorkflow = Convert.ToInt32(dr["idWorkflow"], CultureInfo.InvariantCulture);

                    if (lastWorkflowId != currentWorkflow && ListModel.Items.FindIndex(item => item.Id == currentWorkflow) < 0)
                    {
                        lastWorkflowId = currentWorkflow;
                        // The name is the result of GetResourceCatalog for the class guid, with
                        // the stored class display name as its third argument, followed by " v"
                        // and the workflow version.
                        var processItem = new SensorProcessItem
                        {
                            Id = currentWorkflow,
                            Name = _localizationManager.GetResourceCatalog(new Guid(dr["guidWfClass"].ToString()), "DisplayName", dr["wfclsDisplayName"].ToString()) + " v" + dr["wfVersion"]
                        };
                        ListModel.Items.Add(processItem);
                    }

                    // Every row becomes a SensorItem of type "counter", tagged with its workflow
                    // id for the grouping below.
                    var sensorItem = new SensorItem
                    {
                        Id = Convert.ToInt32(dr["idCounter"], CultureInfo.InvariantCulture),
                        Name = dr["counterName"].ToString(),
                        DisplayName = dr["counterDisplayName"].ToString(),
                        Description = dr["counterDescription"].ToString(),
                        IdTask = Convert.ToInt32(dr["idTask"], CultureInfo.InvariantCulture),
                        GuidTask = dr["guidTask"].ToString(),
                        IdWorkflow = currentWorkflow,
                        Type = "counter"
                    };

                    itemsToIterate.Add(sensorItem);
                }

                //Setting sensors
                foreach (var processItem in ListModel.Items)
                {
                    // Each process item gets a new list of its counters in query order. That list
                    // is never empty, because process items are only created from rows.
                    processItem.Sensors = itemsToIterate.Where(item => item.IdWorkflow == processItem.Id).ToList();
                }
            }

            return ListModel;
        }
    }
}

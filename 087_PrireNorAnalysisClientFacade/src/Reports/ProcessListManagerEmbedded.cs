/*
 * Builds the same JSON process lists as ProcessListManager from the workflow and wfclass tables.
 * The difference is that neither query filters on idwfAccessType, so workflows of every class
 * access type are included. GetProcessListVersion groups all versions by class, newest first, and
 * GetProcessList returns one entry per active workflow. Class names are localized by class guid
 * with the stored name passed in. An empty or null authorization clause skips the database and
 * yields an empty serialized model.
 */
using Prirenor.DA;
using PrireNor.WFES.Query.DA.Ods;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ProcessListManagerEmbedded : IProcessListManager
    {
        readonly IMetadataHelper _metadataHelper;
        private readonly IConfigurationService _configurationService;
        private readonly ILocalizationManager _localizationManager;

        public ProcessListManagerEmbedded(
            IMetadataHelper metadataHelper,
            IConfigurationService configurationService,
            ILocalizationManager localizationManager)
        {
            _metadataHelper = metadataHelper;
            _configurationService = configurationService;
            _localizationManager = localizationManager;
        }

        public string GetProcessListVersion(Defs.ICredential credential)
        {
            var processComponentModel = new ProcessComponentVersionModel();

            var authorizationClause = _metadataHelper.GetWorkflowsClause(credential);

            // When the clause is null or empty, nothing is queried and the model is serialized
            // with no processes.
            if (!string.IsNullOrEmpty(authorizationClause))
            {
                // This query has neither a WHERE nor an access-type filter, so {0} directly
                // follows the join's ON condition. A non-empty clause must start with AND to
                // extend that condition.
                var query =
    @"SELECT w.idworkflow, w.guidWorkflow, w.wfversion, wfc.wfclsdisplayname, wfc.idWfClass, wfc.guidWfClass 
    FROM   workflow w 
    INNER JOIN wfclass wfc ON wfc.idwfclass = w.idwfclass 
    {0} 
    ORDER  BY wfc.wfclsdisplayname, w.wfversion DESC "
                        .Replace("{0}", authorizationClause);

                // The connection is opened on the default ODS provider with the default
                // configuration and is disposed after the rows are mapped.
                using (var odsConnection = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default,
                    CConfiguration.DefaultConfiguration))
                {
                    var dataSet = odsConnection.RunQuery(query, "DATA");
                    // Rows are grouped by idWfClass. Each group's name is localized from its first
                    // row, and its versions keep the query's descending-version order.
                    var versions = dataSet.Tables["DATA"].Rows.Cast<DataRow>().GroupBy(row => Convert.ToInt32(row["idWfClass"])).Select(row =>
                        new ProcessComponentVersion()
                        {
                            Name = _localizationManager.GetResourceCatalog(
                                new Guid(row.Select(dataRow => dataRow["guidWfClass"].ToString()).First()),
                                "DisplayName",
                                row.Select(dataRow => Convert.ToString(dataRow["wfclsdisplayname"])).First()),
                            Process = row.Select(dataRow => new ProcessVersion()
                            {
                                Id = Convert.ToInt32(dataRow["idworkflow"], CultureInfo.InvariantCulture),
                                Guid = dataRow["guidWorkflow"].ToString(),
                                Version = Convert.ToString(dataRow["wfversion"])
                            }).ToList()
                        }).ToList();

                    processComponentModel.Processes.AddRange(versions);

                }
            }

            // The model is serialized as compact JSON, which is the method's only return path.
            return JsonConvert.SerializeObject(processComponentModel, Formatting.None);

        }

        public string GetProcessList(Defs.ICredential credential)
        {
            var processComponentModel = new ProcessComponentModel();

            var authorizationClause = _metadataHelper.GetWorkflowsClause(credential);

            if (!string.IsNullOrEmpty(authorizationClause))
            {
                // This is the same query as ProcessListManager.GetProcessList without the
                // access-type condition; only wfActive = 1 and the authorization clause filter the
                // rows.
                var query =
    @"SELECT w.idworkflow, w.guidWorkflow, w.wfversion, wfc.wfclsdisplayname, wfc.idWfClass, wfc.guidWfClass 
    FROM   workflow w 
    INNER JOIN wfclass wfc ON wfc.idwfclass = w.idwfclass 
    WHERE  w.wfActive = 1 
    {0} 
    ORDER  BY wfc.wfclsdisplayname "
    .Replace("{0}", authorizationClause);

                    using (var odsConnection = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default,
                        CConfiguration.DefaultConfiguration))
                    {
                        var dataSet = odsConnection.RunQuery(query, "DATA");
                        foreach (DataRow row in dataSet.Tables["DATA"].Rows)
                        {
                            var idWfClass = Convert.ToInt32(row["idWfClass"]);
                            var wfClassName = row["wfclsdisplayname"].ToString();
                            // The stored display name is passed to the localization manager
                            // together with the class guid and the "DisplayName" key.
                            wfClassName = _localizationManager.GetResourceCatalog(
                                        new Guid(row["guidWfClass"].ToString()),
                                        "DisplayName",
                                        wfClassName);
                            // One entry is added per active workflow, in class-name order, so
                            // classes with several active workflows repeat their Name.
                            processComponentModel.Processes.Add(new ProcessComponent()
                            {
                                Id = Convert.ToInt32(row["idworkflow"]),
                                Guid = row["guidWorkflow"].ToString(),
                                Name = wfClassName
                            });
                        }
                    }
            }

            return JsonConvert.SerializeObject(processComponentModel, Formatting.None);
        }
    }
}

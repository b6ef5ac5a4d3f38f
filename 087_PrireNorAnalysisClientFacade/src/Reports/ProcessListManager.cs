/*
 * Builds JSON process lists for a caller from the workflow and wfclass tables, limited to classes
 * with idwfAccessType 1 or 3 and to whatever the caller's authorization clause allows.
 * GetProcessListVersion groups every workflow version under its class, while GetProcessList
 * returns one entry per active workflow. Both localize the class display name through the
 * localization manager, keyed by the class guid, with the stored name passed alongside. When the
 * metadata helper returns a null or empty clause, no query runs and the model is serialized with
 * nothing added.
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
    internal class ProcessListManager : IProcessListManager
    {
        readonly IMetadataHelper _metadataHelper;
        private readonly IConfigurationService _configurationService;
        private readonly ILocalizationManager _localizationManager;

        public ProcessListManager(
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

            // A null or empty clause skips the query entirely, so the caller gets the serialized
            // model with no processes.
            if (!string.IsNullOrEmpty(authorizationClause))
            {
                // This query has no WHERE, so the clause is spliced into the join's ON condition
                // and must begin with AND. Rows are ordered by class name and then by version
                // descending, which puts the newest version first inside each class.
                var query =
    @"SELECT w.idworkflow, w.guidWorkflow, w.wfversion, wfc.wfclsdisplayname, wfc.idWfClass, wfc.guidWfClass 
    FROM   workflow w 
    INNER JOIN wfclass wfc ON wfc.idwfclass = w.idwfclass 
    AND ( idwfAccessType = 1 OR idwfAccessType = 3 ) 
    {0} 
    ORDER  BY wfc.wfclsdisplayname, w.wfversion DESC "
                        .Replace("{0}", authorizationClause);

                // The connection comes from the default ODS provider and the default
                // configuration, not from an injected configuration.
                using (var odsConnection = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default,
                    CConfiguration.DefaultConfiguration))
                {
                    var dataSet = odsConnection.RunQuery(query, "DATA");
                    // GroupBy keeps the order in which each key first appears, and keeps row order
                    // within each group. For example, rows (class 7, v3) and (class 7, v2) become
                    // one entry listing v3 then v2. The name and guid come from the group's first
                    // row.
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

                    // The grouped classes are added in the display-name order produced by the
                    // query.
                    processComponentModel.Processes.AddRange(versions);

                }
            }

            // Formatting.None produces compact, single-line JSON.
            return JsonConvert.SerializeObject(processComponentModel, Formatting.None);

        }

        public string GetProcessList(Defs.ICredential credential)
        {
            var processComponentModel = new ProcessComponentModel();

            var authorizationClause = _metadataHelper.GetWorkflowsClause(credential);

            if (!string.IsNullOrEmpty(authorizationClause))
            {
                // This list is restricted to active workflows (wfActive = 1), and the clause
                // follows the access-type condition inside the WHERE.
                var query =
    @"SELECT w.idworkflow, w.guidWorkflow, w.wfversion, wfc.wfclsdisplayname, wfc.idWfClass, wfc.guidWfClass 
    FROM   workflow w 
    INNER JOIN wfclass wfc ON wfc.idwfclass = w.idwfclass 
    WHERE  w.wfActive = 1 
    AND ( idwfAccessType = 1 OR idwfAccessType = 3 ) 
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
                            // Localization runs once per row, so a class with several active
                            // workflows is looked up once for each of them.
                            wfClassName = _localizationManager.GetResourceCatalog(
                                        new Guid(row["guidWfClass"].ToString()),
                                        "DisplayName",
                                        wfClassName);
                            // Each active workflow becomes its own entry. Two active workflows of
                            // the same class therefore appear twice with the same Name but
                            // different Id and Guid.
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

/*
 * Saves, renames, deletes and lists a user's analysis queries in GRUSERQUERY, and returns each
 * result as a JSON string. Save first runs the helper's ProcessParameter, then checks the name and
 * the length of the serialized filter, and then inserts the flat ids together with that filter
 * JSON. Load reads all of the user's rows and deserializes each filter that is a JSON object; rows
 * holding a legacy JSON array go to the helper for conversion. Update and Delete match on both
 * query id and user id, so they only affect rows owned by the credential's user.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AnalysisQueriesManager : IAnalysisQueriesManager
    {
        private readonly IConfigurationService _configurationService;
        private readonly IAnalysisQueriesHelper _analysisQueriesHelper;

        public AnalysisQueriesManager(
            IConfigurationService configurationService,
            IAnalysisQueriesHelper analysisQueriesHelper)
        {
            _configurationService = configurationService;
            _analysisQueriesHelper = analysisQueriesHelper;
        }

        /// <summary>
        /// Returns a JSON BasicQueryModel. A refused save has Status false and a short key in
        /// Message, such as "queryAlreadyExists" or "filterTooLong".
        /// </summary>
        public string Save(ReportParameter parameters, ICredential credential)
        {
            var basicQueryModel = new BasicQueryModel();

            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                // Must run first: it fills UserId and the flat ids and builds DimensionParameters,
                // which both the length check and the insert read.
                parameters = _analysisQueriesHelper.ProcessParameter(parameters, credential);

                if (_analysisQueriesHelper.QueryNameExists(credential.UserId, parameters.Name))
                {
                    basicQueryModel.Status = false;
                    basicQueryModel.Message = "queryAlreadyExists";

                    return JsonConvert.SerializeObject(basicQueryModel);
                }

                // A filter longer than 2000 characters is refused before any insert; one of
                // exactly 2000 characters is accepted.
                if (parameters.DimensionParameters.Length > 2000)
                {
                    basicQueryModel.Status = false;
                    basicQueryModel.Message = "filterTooLong";

                    return JsonConvert.SerializeObject(basicQueryModel);
                }

                // Null or zero ids become database NULLs here, through GetNullableIntParameter.
                var workflowId = _analysisQueriesHelper.GetNullableIntParameter("@workflowId", parameters.WorkflowId);
                var processId = _analysisQueriesHelper.GetNullableIntParameter("@workflowClassId", parameters.WorkflowClassId);
                var counterId = _analysisQueriesHelper.GetNullableIntParameter("@counterId", parameters.CounterId);
                var stopwatchId = _analysisQueriesHelper.GetNullableIntParameter("@stopwatchId", parameters.StopwatchId);
                var taskId = _analysisQueriesHelper.GetNullableIntParameter("@taskId", parameters.TaskId);

                dataProvider.AddParameter("@userId", EDataType.Int, 4, parameters.UserId);
                dataProvider.AddParameter("@queryName", EDataType.Text, 100, parameters.Name);
                dataProvider.AddParameter("@queryDescription", EDataType.Text, 400, parameters.Description);
                dataProvider.AddParameter("@reportSetId", EDataType.Text, 400, (int)parameters.ReportSet);
                dataProvider.AddParameter(workflowId.Name, workflowId.DataType, workflowId.Size, workflowId.Value);
                dataProvider.AddParameter(processId.Name, processId.DataType, processId.Size, processId.Value);
                dataProvider.AddParameter(counterId.Name, counterId.DataType, counterId.Size, counterId.Value);
                dataProvider.AddParameter(stopwatchId.Name, stopwatchId.DataType, stopwatchId.Size, stopwatchId.Value);
                // The offset columns are written as NULL whatever ProcessParameter put into the
                // offset properties; Load reads those NULLs back as 0.
                dataProvider.AddParameter("@fromOffsetType", EDataType.Int, 4, DBNull.Value);
                dataProvider.AddParameter("@fromOffsetLength", EDataType.Int, 4, DBNull.Value);
                dataProvider.AddParameter("@toOffsetType", EDataType.Int, 4, DBNull.Value);
                dataProvider.AddParameter("@toOffsetLength", EDataType.Int, 4, DBNull.Value);
                // The parameter size is the actual string length plus 10, so it follows the filter
                // rather than a fixed width.
                dataProvider.AddParameter("@filters", EDataType.VarChar, parameters.DimensionParameters.Length + 10, parameters.DimensionParameters);
                dataProvider.AddParameter(taskId.Name, taskId.DataType, taskId.Size, taskId.Value);

                var commandText = @"
    INSERT INTO GRUSERQUERY (idUser, qryName, qryDescription, idReportSet, idWorkflow, idWfClass, idStopwatch, idCounter, idFromOffsetType, fromOffsetLength, idToOffsetType, toOffsetLength, dimensionFilters, idTask) 
    VALUES (@userId, @queryName, @queryDescription, @reportSetId, @workflowId, @workflowClassId, @stopwatchId, @counterId, @fromOffsetType, @fromOffsetLength, @toOffsetType, @toOffsetLength, @filters, @taskId ) ";

                // Inserts one row and lets the table generate the idQuery identity; the new id is
                // not included in the returned JSON.
                dataProvider.RunInsertIdentity(commandText, new Prirenor.DA.AppTablesSchema.AppTableIdentity("GrUserQuery", "idQuery"));

                basicQueryModel.Status = true;
                basicQueryModel.Message = "analysis query succesfully created";
            }

            return JsonConvert.SerializeObject(basicQueryModel);
        }

        /// <summary>
        /// Only the name and description change; all other stored columns stay as saved. The clash
        /// check skips this query's own row, so saving with an unchanged name succeeds.
        /// </summary>
        public string Update(ReportParameter parameters, ICredential credential)
        {
            var basicQueryModel = new BasicQueryModel();

            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                if (_analysisQueriesHelper.QueryNameExists(parameters.Id, credential.UserId, parameters.Name))
                {
                    basicQueryModel.Status = false;
                    basicQueryModel.Message = "query name already exists";

                    return JsonConvert.SerializeObject(basicQueryModel);
                }

                dataProvider.AddParameter("@queryDescription", EDataType.Text, 400, parameters.Description);
                dataProvider.AddParameter("@queryName", EDataType.Text, 100, parameters.Name);
                dataProvider.AddParameter("@queryId", EDataType.Int, 4, parameters.Id);
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, credential.UserId);

                var commandText = @"
    UPDATE GRUSERQUERY 
    SET qryName = @queryName ,
        qryDescription = @queryDescription 
    WHERE idQuery = @queryId 
    AND idUser = @idUser ";

                // The status set below does not depend on how many rows matched; an id owned by
                // another user changes nothing but still reports success.
                dataProvider.RunQuery(commandText);

                basicQueryModel.Status = true;
                basicQueryModel.Message = "query succesfully modified";
            }

            return JsonConvert.SerializeObject(basicQueryModel);
        }

        /// <summary>
        /// Removes the query only when it belongs to the credential's user. The returned status is
        /// true whether or not a row was deleted.
        /// </summary>
        public string Delete(int queryId, ICredential credential)
        {
            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                dataProvider.AddParameter("@queryId", EDataType.Int, 4, queryId);
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, credential.UserId);

                var commandText = @" DELETE FROM GRUSERQUERY 
 WHERE idQuery = @queryId and idUser = @idUser";

                dataProvider.RunQuery(commandText);
            }

            var basicQueryModel = new BasicQueryModel();
            basicQueryModel.Status = true;
            basicQueryModel.Message = "analysis query successfully deleted";

            return JsonConvert.SerializeObject(basicQueryModel);
        }

        /// <summary>
        /// Returns all of the user's queries as a JSON AnalysisQueriesModel, with FilterParameter
        /// filled in for each entry and legacy rows converted along the way.
        /// </summary>
        public string Load(ICredential credential)
        {
            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, credential.UserId);

                var commandText = @"
    SELECT idQuery, idUser, qryName, qryDescription, idReportSet, idWorkflow, idWfClass, idFromOffsetType, fromOffsetLength, idToOffsetType, toOffsetLength, dimensionFilters, idStopwatch, idCounter, idTask 
    FROM GRUSERQUERY 
    WHERE idUser = @idUser ";

                var queryTable = dataProvider.RunQuery(commandText, "TABLE").Tables["TABLE"];
                var analysisQueriesModel = new AnalysisQueriesModel();

                foreach (DataRow item in queryTable.Rows)
                {
                    // NULL id columns become null properties and NULL offset columns become 0. A
                    // dimensionFilters value that starts with "[" is the legacy array, so
                    // FilterParameter stays null for the loop below; any other value is read as a
                    // Filters object.
                    var reportParameter = new ReportParameter()
                    {
                        Id = Convert.ToInt32(item["idQuery"]),
                        UserId = Convert.ToInt32(item["idUser"]),
                        Name = item["qryName"].ToString(),
                        Description = item["qryDescription"].ToString(),
                        ReportSet = (ReportSet)Convert.ToInt32(item["idReportSet"]),
                        WorkflowId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idWorkflow"]) ? (int?)null : Convert.ToInt32(item["idWorkflow"]),
                        WorkflowClassId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idWfClass"]) ? (int?)null : Convert.ToInt32(item["idWfClass"]),
                        FromOffsetTypeId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idFromOffsetType"]) ? 0 : Convert.ToInt32(item["idFromOffsetType"]),
                        FromOffsetLength = Prirenor.UtilCommon.UtilCommons.IsNull(item["fromOffsetLength"]) ? 0 : Convert.ToInt32(item["fromOffsetLength"]),
                        ToOffsetTypeId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idToOffsetType"]) ? 0 : Convert.ToInt32(item["idToOffsetType"]),
                        ToOffsetLength = Prirenor.UtilCommon.UtilCommons.IsNull(item["toOffsetLength"]) ? 0 : Convert.ToInt32(item["toOffsetLength"]),
                        CounterId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idCounter"]) ? (int?)null : Convert.ToInt32(item["idCounter"]),
                        StopwatchId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idStopwatch"]) ? (int?)null : Convert.ToInt32(item["idStopwatch"]),
                        TaskId = Prirenor.UtilCommon.UtilCommons.IsNull(item["idTask"]) ? (int?)null : Convert.ToInt32(item["idTask"]),
                        DimensionParameters = item["dimensionFilters"].ToString(),
                        FilterParameter = item["dimensionFilters"].ToString().StartsWith("[") ? null : JsonConvert.DeserializeObject<Filters>(item["dimensionFilters"].ToString())
                    };

                    analysisQueriesModel.Queries.Add(reportParameter);
                }

                // Second pass: each entry without a FilterParameter is replaced in place by the
                // helper's converted result, so the list keeps the row order.
                for (var i = 0; i < analysisQueriesModel.Queries.Count; i++)
                {
                    var parameter = analysisQueriesModel.Queries[i];
                    if (parameter.FilterParameter == null)
                    {
                        analysisQueriesModel.Queries[i] = _analysisQueriesHelper.ConvertOldAnalysisQuery(parameter);
                    }
                }

                return JsonConvert.SerializeObject(analysisQueriesModel);
            }
        }
    }
}

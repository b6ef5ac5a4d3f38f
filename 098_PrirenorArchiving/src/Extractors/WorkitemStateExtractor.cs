using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;

namespace Prirenor.Archiving.Extractors
{
    /// <summary>
    /// Helper for Workitem state archiving
    /// </summary>
    internal class WorkitemStateExtractor : IExtractor
    {
        private string _workitemstateinfo = "WorkitemStateInfo";

        /// <summary>
        /// Implements the <see cref="IExtractor.LogName"/> description
        /// </summary>
        public string LogName => "WorkitemStateList";

        /// <summary>
        /// Implements the <see cref="IExtractor.Type"/> description
        /// </summary>
        public LogType Type => LogType.WorkitemStateService;

        /// <summary>
        /// Implements the <see cref="IExtractor.Location"/> description
        /// </summary>
        public LocationType Location => LocationType.Workitem;

        /// <summary>
        /// Extracts the information of the log
        /// </summary>
        /// <param name="source">Data source for the log.</param>
        /// <param name="userSource">user information sorurce</param>
        /// <param name="id"> Case id.</param>
        /// <returns> for each workitem a JSON property containing the workitem state information
        /// <remarks>
        /// {
        ///     WorkitemStateList: [{ "IdWIStateLog": "", "State": { "Id": "", "Name": "" }, "User":"", "Date":"", "Duration":""}]
        /// }
        /// </remarks>
        /// </returns>
        public Dictionary<long, WorkItemInfoExtraction> Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
            using (var dataSet = GetData(source, id))
            {
                return FillJsonData(dataSet);
            }
        }

        /// <summary>
        /// Gets the data from data source
        /// </summary>
        /// <param name="source">Data source for the log.</param>
        /// <param name="idCase"> Case id.</param>
        /// <returns> a data set containing the workitem state log</returns>
        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {
            var dataSet = new DataSet();

            var data = source.GetData(EDataSourceTable.WorkitemStateLog, idCase);
            dataSet.Tables.Add(data.Data);
            // Later lookups use the table name the source reports, not the default above.
            _workitemstateinfo = data.TableName;

            return dataSet;
        }

        /// <summary>
        /// Create the JSON object for each workitem
        /// </summary>
        /// <returns>
        /// {
        ///	    WorkitemStateList: [{ "IdWIStateLog": "", "State": { "Id": "", "Name": "" }, "User":"", "Date":"", "Duration":""}]
        /// } 
        /// </returns>
        private Dictionary<long, WorkItemInfoExtraction> FillJsonData(DataSet data)
        {
            var querys = new Dictionary<long, WorkItemInfoExtraction>();

            // Sorting on idWorkItem is required: FindRows below searches on the sort key.
            var view = new DataView(data.Tables[_workitemstateinfo], null, "idWorkItem", DataViewRowState.CurrentRows);
            foreach (DataRowView row in view)
            {
                var id = Convert.ToInt64(row["idWorkItem"]);
                // The view lists each work item once per state row, so the work item is handled
                // only at its first row; later rows are already covered by FindRows.
                if (!querys.ContainsKey(id))
                {
                    var jsonStateList = new JArray();
                    // FindRows converts the string key to the column type; it returns every state
                    // row of this work item in view order.
                    foreach (DataRowView dr in view.FindRows(Convert.ToString(id)))
                    {
                        var state = CreateWorkItemStateInfo(dr.Row);
                        jsonStateList.Add(state);
                    }

                    var property = new JProperty(LogName, jsonStateList);
                    var wiInfo = new WorkItemInfoExtraction(id, property);

                    querys.Add(id, wiInfo);
                }
            }

            return querys;
        }

        /// <summary>
        /// Create a object with all workitem state information
        /// </summary>
        /// <param name="row">
        /// Actual row with workitem state information</param>
        /// <returns>
        /// { 
        ///     "IdWIStateLog": "",
        ///     "State": { "Id": "", "Name": "" },
        ///     "User":"",
        ///     "Date":"",
        ///     "Duration":""
        /// }
        /// </returns>
        private static JObject CreateWorkItemStateInfo(DataRow row)
        {
            var container = new JObject();

            // Create the state information container
            container.Add(new JProperty("Id", row["idState"]));
            container.Add(new JProperty("Name", row["wiName"]));

            var state = container;

            // Create the workitem state container
            container = new JObject();
            // The state id and name are nested under "State"; the user id and duration are copied
            // raw, and DBNull values are passed into the JSON as they are.
            container.Add(new JProperty("IdWIStateLog", row["idWIStateLog"]));
            container.Add(new JProperty("State", state));
            container.Add(new JProperty("User", row["idUser"]));
            container.Add(new JProperty("Date", ExtractionServiceHelper.ConvertDate(row["wislEntryDate"])));
            container.Add(new JProperty("Duration", row["duration"]));

            return container;
        }

        /// <summary>
        /// Implements the <see cref="IExtractor.Extract"/>
        /// </summary>
        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            builder.AddWorkitemInfo(this.Extract(source, userSource, id));
        }

        /// <summary>
        /// Implements the <see cref="IExtractor.Delete"/>
        /// </summary>
        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.WorkitemStateLog, cases);
        }
    }
}

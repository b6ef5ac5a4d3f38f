/*
 * Collects the reassignment log of one case, grouped by work item, and deletes that log for given
 * cases. GetData loads the ReassignLog table and stores its name in _reassigninfo. FillJSonData
 * then finds the distinct work items in that table. For each one, CreateReassignInformation
 * selects that work item's rows and turns each into a date plus three short user objects resolved
 * through IUserLocator. The result maps each work item id to a WorkItemInfoExtraction holding a
 * JProperty named after LogName, which the builder overload passes to AddWorkitemInfo.
 */
using Prirenor.Archiving.Data;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Archiving.Extractors
{
    /// <summary>
    /// Pairs a work item id with the JSON property built for it; both can be replaced after
    /// construction through the setters.
    /// </summary>
    public class WorkItemInfoExtraction
    {
        long _idWorkitem;
        JProperty _log;

        public WorkItemInfoExtraction(long id, JProperty log)
        {

            _idWorkitem = id;
            _log = log;
        }

        public long IdWorkitem
        {
            get { return _idWorkitem; }
            set { _idWorkitem = value; }
        }
        public JProperty Log
        {
            get { return _log; }
            set { _log = value; }
        }
    }

    internal class WorkitemAdminInformationExtractor : IExtractor
    {
        public string LogName
        {
            get
            {
                return "WorkitemAdminInformationList";
            }
        }

        public LogType Type
        {
            get { return LogType.WorkitemAdminInformationService; }
        }

        public LocationType Location
        {
            get { return LocationType.Workitem; }
        }

        /// <summary>
        /// Extract the information related with this log
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, WorkItemInfoExtraction> Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
            Dictionary<long, WorkItemInfoExtraction> dic;
            using (DataSet data = GetData(source, id))
            {
                dic = FillJSonData(data, userSource);

            }
            return dic;
        }

        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {
            DataSet dataSet = new DataSet();
            LogData reassignInfo = source.GetData(EDataSourceTable.ReassignLog, idCase);
            dataSet.Tables.Add(reassignInfo.Data);
            _reassigninfo = reassignInfo.TableName;
            return dataSet;
        }

        /// <summary>
        /// Fills a dictionary with the extracted information of a Reassing log,and drops a WIInfoExtraction object
        /// with the generated log
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        private Dictionary<long, WorkItemInfoExtraction> FillJSonData(DataSet dataSet, IUserLocator userData)
        {
            var dictionary = new Dictionary<long, WorkItemInfoExtraction>();
            DataView dv = new DataView(dataSet.Tables[_reassigninfo]);
            // ToTable(true, ...) keeps only distinct idCase/idWorkitem pairs, so each work item is
            // visited once per case it appears under.
            foreach (DataRow item in dv.ToTable(true, new string[] { "idCase", "idWorkitem" }).Rows)
            {
                long idWorkItem;
                // Rows whose work item id does not parse as a long are skipped, and if the same id
                // turns up twice the first entry wins, which keeps Dictionary.Add from meeting a
                // duplicate key.
                if (long.TryParse(Convert.ToString(item["idWorkItem"]), out idWorkItem) && !dictionary.ContainsKey(idWorkItem))
                {
                    JProperty jprop = new JProperty(LogName, CreateReassignInformation(idWorkItem, dataSet, userData));
                    WorkItemInfoExtraction wiInfo = new WorkItemInfoExtraction(idWorkItem, jprop);
                    dictionary.Add(idWorkItem, wiInfo);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Method used to create a json structure starting from a reassign log
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <param name="dataSet"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        private JContainer CreateReassignInformation(long idWorkitem, DataSet dataSet, IUserLocator userData)
        {
            JArray negotiation = new JArray();
            // The filter expression is built from the numeric id, for example idWorkitem = 42, and
            // returns every log row of that work item.
            foreach (DataRow item in dataSet.Tables[_reassigninfo].Select(string.Format("idWorkitem = {0}", idWorkitem)))
            {

                // Each entry is {Date, UserFrom, UserTo, UserAdmin}; Date is null when
                // PrirenorLogDate is null or DBNull.
                var reassignInfo = new JObject(new JProperty("Date", ExtractionServiceHelper.ConvertDate(item["PrirenorLogDate"])),
                                                new JProperty("UserFrom", CreateUserFrom(item, userData)),
                                                new JProperty("UserTo", CreateUserTo(item, userData)),
                                                new JProperty("UserAdmin", CreateUserAdmin(item, userData))
                                                );
                negotiation.Add(reassignInfo);
            }

            return negotiation;
        }

        private JObject CreateUserFrom(DataRow row, IUserLocator userData)
        {
            // idUserFrom must hold an integer: a DBNull value turns into an empty string and
            // int.Parse throws. The located user is reduced to its Id and FullName.
            int user = int.Parse(row["idUserFrom"].ToString());
            var curUser = userData.GetUserInfo(user);
            return ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.FullName);
        }

        private JObject CreateUserTo(DataRow row, IUserLocator userData)
        {
            int user = int.Parse(row["idUserTo"].ToString());
            var curUser = userData.GetUserInfo(user);
            return ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.FullName);
        }

        private JObject CreateUserAdmin(DataRow row, IUserLocator userData)
        {
            // Same lookup as CreateUserFrom, read from the idUserAdmin column.
            int user = int.Parse(row["idUserAdmin"].ToString());
            var curUser = userData.GetUserInfo(user);
            return ExtractionServiceHelper.CreateShortUser(curUser.Id.ToString(), curUser.FullName);
        }

        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            // Unlike the case-level extractors, this passes a dictionary keyed by work item id
            // rather than a JSON string.
            builder.AddWorkitemInfo(Extract(source, userSource, id));
        }

        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            source.DeleteData(EDataSourceTable.ReassignLog, cases);
        }

        private string _reassigninfo = "ReassignInfo";
    }
}

/*
 * Assembles one archived case as a compact JSON string. Callers first feed it per-process
 * dictionaries of work-item extractions through AddWorkitemInfo and raw JSON fragments through
 * AddCaseInfo. BuildCase then writes IdCase and SolutionDate and gathers the distinct work-item
 * ids across all dictionaries. For each id it looks up the task in the Task data source for the
 * case and attaches that item's logs from every dictionary that holds it, then it appends the
 * first property of each fragment. The two lists are never cleared, so a second BuildCase call on
 * the same instance repeats everything added so far.
 */
using Prirenor.Archiving.DateService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Prirenor.Archiving.Extractors
{
    internal sealed class JsonBuilder : IJsonBuilder
    {
        private readonly IArchivingDataSourceFactory _sourceFactory;
            
        public JsonBuilder(IArchivingDataSourceFactory sourceFactory)
        {
            _sourceFactory = sourceFactory;
        }

        /// <summary>
        /// One entry per AddWorkitemInfo call, kept in call order; the same work-item id may appear
        /// in several dictionaries, which is how one item collects logs from several sources.
        /// </summary>
        private readonly List<Dictionary<long, WorkItemInfoExtraction>> _workItemsLogInformation = new List<Dictionary<long, WorkItemInfoExtraction>>();
        /// <summary>
        /// Raw JSON texts; only the first property of each is copied into the case object.
        /// </summary>
        private readonly List<String> _logsCase = new List<string>();

        void IJsonBuilder.AddWorkitemInfo(Dictionary<long, WorkItemInfoExtraction> wiInfo)
        {
            _workItemsLogInformation.Add(wiInfo);
        }

        void IJsonBuilder.AddCaseInfo(string caseInfo)
        {
            _logsCase.Add(caseInfo);
        }

        string IJsonBuilder.BuildCase(CaseInfo caseId)
        {
            return SerializeCase(BuildJSONObject(caseId, _logsCase, GetInformation()));
        }
        
        /// <summary>
        /// Property order in the output follows the steps here: IdCase, SolutionDate, Workitems,
        /// then one property per non-empty fragment in the order the fragments were added.
        /// </summary>
        private JObject BuildJSONObject(CaseInfo id , IEnumerable<String> logsCase, WorkitemInformation information)
        {
            var caseObj= BuildCase(id);

            var tasks = MergeInfo(information, id);
            caseObj.Add(new JProperty("Workitems", tasks));

            foreach (var logCase in logsCase)
            {
                if (!String.IsNullOrEmpty(logCase))
                {
                    // For a fragment such as {"Notes":[...],"Extra":1} only Notes is kept; later
                    // properties are dropped.
                    var log = JObject.Parse(logCase).First as JProperty;
                    caseObj.Add(log);
                }
            }

            return caseObj;
        }

        private static JObject BuildCase(CaseInfo id)
        {
        
            var currentCaseObject = new JObject();
            currentCaseObject.Add(new JProperty("IdCase", id.Guid.ToString()));
            // The solution date passes through DateConverterService before it is stored, so the
            // JSON holds its converted archived form rather than the raw value.
            currentCaseObject.Add(new JProperty("SolutionDate", new DateConverterService().ToArchivedDate(id.SolutionDate)));

            return currentCaseObject;
        }

        private WorkitemInformation GetInformation()
        {

            var information = new WorkitemInformation();
            IEnumerable<long> workitems = new List<long>();

            for (int i = 0; i < _workItemsLogInformation.Count; i++)
            {
                var wiInfo = _workItemsLogInformation[i];
                // Union removes duplicates and keeps first-seen order: dictionaries keyed {1,2}
                // then {2,3} yield ids 1, 2, 3, so work item 2 is emitted only once.
                workitems = workitems.Union(LoadWorkitems(wiInfo));
            }


            information.IdsWorkitems = workitems.ToArray();
            // The list itself is handed over, so MergeInfo reads the same dictionaries this
            // builder holds.
            information.WorkItemsLogInformation = _workItemsLogInformation;

            return information;
        }

        private static long[] LoadWorkitems(Dictionary<long, WorkItemInfoExtraction> workitems)
        {
            return workitems.Keys.ToArray();
        }

        /// <summary>
        /// Builds one JSON object per id, in IdsWorkitems order; an empty id array gives an empty
        /// Workitems array.
        /// </summary>
        public JContainer MergeInfo(WorkitemInformation information, CaseInfo idCase)
        {
            var tasks = new JArray();

            for (int i = 0; i < information.IdsWorkitems.Length; i++)
            {
                var idWorkitem = information.IdsWorkitems[i];
                var currentTaskObject = BuildWorkitem(idWorkitem, idCase);

                var logs = GetWorkitemLogs(information.WorkItemsLogInformation, idWorkitem);
                currentTaskObject.Add(new JProperty("Logs", logs));
                tasks.Add(currentTaskObject);

            }
            return tasks;
        }

        /// <summary>
        /// Scans every dictionary and adds the Log of each entry stored under this id, in the order
        /// the dictionaries were added; an id found in none of them gives an empty object.
        /// </summary>
        private static JContainer GetWorkitemLogs(List<Dictionary<long, WorkItemInfoExtraction>> logs, long idWorkitem)
        {
            JContainer workitemLogs = new JObject();

            foreach (var process in logs)
            {
                WorkItemInfoExtraction details;
                if (process.TryGetValue(idWorkitem, out details))
                {
                    workitemLogs.Add(details.Log);
                }

            }

            return workitemLogs;

        }

        private JObject BuildWorkitem(long idWorkitem, CaseInfo idCase)
        {

            var workitemObject = new JObject() { new JProperty("IdWorkitem", idWorkitem) };

            int idTask; Guid guidTask;
            String name , displayName;
            LoadTaskFromDataBase(idWorkitem, out idTask, out guidTask, out name, out displayName, idCase);
            var task = new JObject(
                new JProperty("Id", idTask), 
                new JProperty("Guid", guidTask),
                new JProperty("Name", name),
                new JProperty("DisplayName", displayName));

            workitemObject.Add(new JProperty("Task", task));

            return workitemObject;
        }

        /// <summary>
        /// Queries the Task data for the case once per work item; the first matching row supplies
        /// all four values, and reading it requires at least one row to match.
        /// </summary>
        private void LoadTaskFromDataBase(long idWorkitem, out int idTask, out Guid guidTask, out string name, out string displayName, CaseInfo idCase)
        {
            var archiveTask = _sourceFactory.GetData(EDataSourceTable.Task , idCase);

            // The filter text is built from the numeric id, so 42 gives the filter idWorkItem =
            // 42.
            var records = new DataView(archiveTask.Data, String.Format("idWorkItem = {0}", idWorkitem), null, DataViewRowState.CurrentRows);
            idTask = Convert.ToInt32(records[0]["idTask"]);
            // guidTask is read through its string form, so the column must hold text that
            // Guid.Parse accepts.
            guidTask = Guid.Parse(records[0]["guidTask"].ToString());
            name = Convert.ToString(records[0]["tskName"]);
            displayName = Convert.ToString(records[0]["tskDisplayName"]);
        }

        private static String SerializeCase(JObject caseObject)
        {
            var serializer = new JsonSerializer();

            using ( var sw = new StringWriter())
            {
                using (var writer = new JsonTextWriter(sw))
                {
                    // No indentation or line breaks, so the whole case comes back as one line.
                    writer.Formatting = Formatting.None;
                    serializer.Serialize(writer, caseObject);
                    writer.Close();
                }
                return sw.ToString();
            }
        }
    }

    internal sealed class WorkitemInformation
    {

        public WorkitemInformation()
        {
            // Empty defaults keep IdsWorkitems.Length and the log list usable before anything is
            // assigned.
            IdsWorkitems = new long[0];
            WorkItemsLogInformation = new List<Dictionary<long, WorkItemInfoExtraction>>();
        }

        public long[] IdsWorkitems  { get; set; }
        public List<Dictionary<long, WorkItemInfoExtraction>> WorkItemsLogInformation { get; set; }
    }
}

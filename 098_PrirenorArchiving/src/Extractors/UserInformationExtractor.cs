using System.Collections.Generic;
using System.Data;
using Prirenor.Archiving.UserDataSource;
using Newtonsoft.Json.Linq;

namespace Prirenor.Archiving.Extractors
{
    /// <summary>
    ///   Implements the functionality of extracting the information of the Users
    /// </summary>
    internal class UserInformationExtractor : IExtractor
    {
        /// <summary>
        /// These defaults are replaced by the table names the data source reports in GetData, so
        /// the DataSet lookups in FillJSonData and the Create methods only work after GetData has
        /// run.
        /// </summary>
        private string _workitems = "Workitems";
        private string _userinfo = "UserInfo";
        private string _entityinfo = "EntityInfo";
       

        /// <summary>
        ///   Implements the <see cref="IExtractor.LogName"/>
        /// </summary>
        public string LogName
        {
            get
            {
                return "UserInformationList";
            }
        }

        /// <summary>
        ///   Implements the <see cref="IExtractor.Type"/>
        /// </summary>
        public LogType Type
        {
            get
            {
                return LogType.EntityInformationService;
            }
        }

        /// <summary>
        /// Implements the <see cref="IExtractor.Location"/> description
        /// </summary>
        public LocationType Location
        {
            get
            {
                return LocationType.Workitem;
            }
        }

        /// <summary>
        ///   Implements the <see cref="IExtractor.Extract"/>
        /// </summary>
        public Dictionary<long, WorkItemInfoExtraction> Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id)
        {
            // The DataSet is disposed once the JSON is built; the JSON tree holds copied values,
            // not references to the rows.
            using (var dataSet = GetData(source, id))
            {
                return FillJSonData(dataSet, userSource);
            }
        }

        /// <summary>
        ///   Implements the <see cref="IExtractor.Delete"/>
        /// </summary>
        public void Delete(IArchivingDataSourceFactory source, IEnumerable<CaseInfo> cases)
        {
            // Only the entity log is deleted here, although the user log and work items are also
            // read; their rows are removed elsewhere or stay.
            source.DeleteData(EDataSourceTable.EntityLog, cases);
        }

        /// <summary>
        /// Gets the data from data source
        /// </summary>
        /// <param name="source">
        ///     Data source for the log.
        /// </param>
        /// <param name="idCase">Case id.
        /// </param>
        /// <returns> a data set with the workitem, user and entity log tables
        /// </returns>
        private DataSet GetData(IArchivingDataSourceFactory source, CaseInfo idCase)
        {
            var dataSet = new DataSet();

            var workItemsData = source.GetData(EDataSourceTable.Workitem, idCase);
            dataSet.Tables.Add(workItemsData.Data);
            // The table name the source returns becomes the key for every later lookup in this
            // DataSet, so each table must come back with a distinct name.
            _workitems = workItemsData.TableName;

            var userInfoData = source.GetData(EDataSourceTable.UserLog, idCase);
            dataSet.Tables.Add(userInfoData.Data);
            _userinfo = userInfoData.TableName;

            var entityInfoData = source.GetData(EDataSourceTable.EntityLog, idCase);
            dataSet.Tables.Add(entityInfoData.Data);
            _entityinfo = entityInfoData.TableName;

            return dataSet;
        }

        /// <summary>
        /// Create the JSON object than contains all the User information log from the WorkItems
        /// </summary>
        /// <returns>
        /// Foreach workitem a JSON object containing UserInformation + Entity Information
        /// </returns>
        private Dictionary<long, WorkItemInfoExtraction> FillJSonData(DataSet dataSet, IUserLocator userData)
        {
            var workItems = new Dictionary<long, WorkItemInfoExtraction>();

            // iterate through all workItems
            foreach (DataRow workItemRow in dataSet.Tables[_workitems].Rows)
            {
                // A work item id that appears twice in the work item table makes Add throw,
                // because the dictionary is keyed by this id.
                long idWorkitem = long.Parse(workItemRow["idWorkitem"].ToString());

                // get a json container with all user information
                JContainer container = CreateUserInformationList(idWorkitem, dataSet, userData);

                // create a json container (container + title)
                var property = new JProperty(LogName, container);

                var wiInfo = new WorkItemInfoExtraction(idWorkitem, property);

                // add the workitem content
                workItems.Add(idWorkitem, wiInfo);
            }

            return workItems;
        }

        /// <summary>
        /// Create a list of user information
        /// </summary>
        /// <param name="idWorkitem">Workitem id</param>
        /// <param name="dataSet">Dataset with all user information</param>
        /// <param name="userData">User information locator</param>
        /// <returns>User information</returns>
        private JContainer CreateUserInformationList(long idWorkitem, DataSet dataSet, IUserLocator userData)
        {
            // Create a View to select all distinct users of a workitem
            var view = new DataView(dataSet.Tables[_userinfo]);
            // Distinct on (idWorkitem, idUser) yields one entry per user per work item, even if
            // that user has many log rows. The whole user log is rebuilt on every call, once per
            // work item.
            DataTable users = view.ToTable(true, "idWorkitem", "idUser");
            // The id is formatted straight into the filter, which is fine for a long; an
            // unparsable id has already failed in long.Parse above.
            DataRow[] filaUsers = users.Select(string.Format("idWorkitem = {0}", idWorkitem));

            // Iterate through all users
            var result = new JArray();

            foreach (DataRow user in filaUsers)
            {
                // Get user ID
                int idUser = int.Parse(user["idUser"].ToString());

                // Create the final object
                var jsonObject = new JObject();
                jsonObject.Add(new JProperty("User", CreateUser(user, userData)));
                jsonObject.Add(new JProperty("Details", CreateDetailsNew(idWorkitem, idUser, dataSet)));

                result.Add(jsonObject);
            }

            return result;
        }

        /// <summary>
        /// Returns a JSon object that represents a user row of the database anad the related rows
        /// </summary>
        /// <param name="row">Data row containing a user</param>
        /// <param name="userData">User information source</param>
        /// <returns>A JSon object that represents a user row of the database anad the related rows</returns>
        private static JObject CreateUser(DataRow row, IUserLocator userData)
        {
            int idUser = int.Parse(row["idUser"].ToString());

            // Get the User full information from data source
            UserData curUser = userData.GetUserInfo(idUser);

            // Create the user container
            var container = new JObject();
            container.Add(new JProperty("Id", idUser));
            container.Add(new JProperty("Name", curUser.FullName));
            // Produces "Domain\UserName", for example "CORP\jsmith" for domain CORP and user
            // jsmith.
            container.Add(new JProperty("DisplayName", string.Format("{0}\\{1}", curUser.Domain, curUser.UserName)));
            container.Add(new JProperty("Positions", CreatePositions(curUser)));

            return container;
        }

        /// <summary>
        /// Gets the positions node from user information
        /// </summary>
        private static JContainer CreatePositions(UserData curUser)
        {
            var positions = new JArray();

            // List.ForEach keeps the locator's order of positions; an empty list gives an empty
            // array.
            curUser.Positions.ForEach(posInfo =>
            {
                var position = new JObject();
                position.Add(new JProperty("Id", posInfo.Id));
                position.Add(new JProperty("Name", posInfo.Name));
                positions.Add(position);
            });

            return positions;
        }

        /// <summary>
        /// Create a details for a workitem and user from the entity log data.
        /// </summary>
        /// <param name="idWorkitem">WorkItem id</param>
        /// <param name="idUser">User Id</param>
        /// <returns>A detail node list</returns>
        private JContainer CreateDetailsNew(long idWorkitem, int idUser, DataSet dataSet)
        {
            // Create the structure
            var container = new JArray();
            long entLogId = -1;
            JArray jsonAttribChanges = null;

            // Sorting by idEntityLog puts all rows of one entity log entry next to each other,
            // which the grouping below depends on: one entity node per idEntityLog with all its
            // attribute changes.
            var view = new DataView(dataSet.Tables[_entityinfo], string.Format("idWorkitem = {0} AND idUser = {1}", idWorkitem, idUser), "idWorkitem, idUser, idEntityLog", DataViewRowState.CurrentRows);
            
            var entityLogData = view.ToTable();
            foreach (DataRow entityLogRow in entityLogData.Rows)
            {
                var jsonEntity = new JObject();
                long currEntLogId = long.Parse(entityLogRow["idEntityLog"].ToString());

                // A new idEntityLog starts a new entity node. Rows with the same id add only
                // another attribute change. The first row always starts a node because -1 is never
                // a real id, so jsonAttribChanges is set before it is used.
                if (entLogId != currEntLogId)
                {
                    long idSurrogate;
                    // An empty or non-numeric surrogate key leaves idSurrogate at 0 instead of
                    // throwing.
                    long.TryParse(entityLogRow["idSurrogateKey"].ToString(), out idSurrogate);

                    jsonEntity.Add(new JProperty("Entity", CreateEntity(entityLogRow)));
                    jsonEntity.Add(new JProperty("Date", ExtractionServiceHelper.ConvertDate(entityLogRow["EntryDate"])));

                    jsonAttribChanges = new JArray();
                    jsonEntity.Add(new JProperty("AttributeChanges", jsonAttribChanges));
                    jsonEntity.Add(new JProperty("SurrogateKey", idSurrogate));

                    container.Add(jsonEntity);

                    entLogId = currEntLogId;
                }

                jsonAttribChanges.Add(CreateAttributeChange(entityLogRow));
            }
            return container;
        }

        /// <summary>
        /// Create object that represents a entity
        /// </summary>
        /// <param name="row">Data row with the entity</param>
        /// <returns>The json object of the entity</returns>
        private JObject CreateEntity(DataRow row)
        {
            var container = new JObject();
            container.Add(new JProperty("Id", row["idEnt"]));
            container.Add(new JProperty("Guid", row["guidEnt"]));
            container.Add(new JProperty("Name", row["entName"]));
            container.Add(new JProperty("DisplayName", row["entDisplayName"]));
            container.Add(new JProperty("LogType", GetLogType(row)));
            container.Add(new JProperty("DisabledChange", GetDisabledChange(row)));
            return container;
        }

        /// <summary>
        /// Gets the operation name of the log type
        /// </summary>
        private static string GetLogType(DataRow row)
        {
            int idLogType = -1;
            // An unparsable operation type leaves 0 and falls through to "Unknown".
            int.TryParse(row["idEntLogOpType"].ToString(), out idLogType);
            switch (idLogType)
            {
                case 1: return "Add";
                case 2: return "Update";
                case 3: return "Delete";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Gets the object disabled state change
        /// </summary>
        private string GetDisabledChange(DataRow row)
        {
            object value = row["elNewDisabled"];
            // A DBNull flag is reported as "Unknown", which keeps a missing value apart from
            // false.
            if (value == null || value is System.DBNull)
                return "Unknown";
            string strValue = value.ToString();
            // Accepts "1" or any casing of "True"; every other value, such as "0", maps to
            // "False".
            if ((strValue == "1") || string.Compare(strValue, bool.TrueString, System.StringComparison.OrdinalIgnoreCase) == 0)
                return bool.TrueString;
            return bool.FalseString;
        }

        /// <summary>
        /// Create an attribute changed with the log information
        /// </summary>
        /// <param name="attribRow">Log information row</param>
        /// <returns>The json object of the attribute change</returns>
        private JObject CreateAttributeChange(DataRow attribRow)
        {
            // Create the attribute information
            var container = new JObject();
            container.Add(new JProperty("Attribute", CreateAttribute(attribRow)));
            // DBNull becomes a JSON null instead of an empty value.
            container.Add(new JProperty("Value", SetIfNull(attribRow["alNewValue"])));
            return container;
        }

        /// <summary>
        /// Gets the attribute information
        /// </summary>
        private JContainer CreateAttribute(DataRow row)
        {
            var container = new JObject();
            container.Add(new JProperty("Id", row["idAttrib"]));
            container.Add(new JProperty("Guid", row["guidAttrib"]));
            container.Add(new JProperty("Name", row["attribName"]));
            container.Add(new JProperty("DisplayName", row["attribDisplayName"]));

            return container;
        }

        /// <summary>
        /// Set the value of object if not null or DbNull else set as null
        /// </summary>
        /// <param name="value">Object for evaluate</param>
        /// <returns>Null or object value</returns>
        private object SetIfNull(object value)
        {
            if (value == null || value is System.DBNull)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Implements the <see cref="IExtractor.Extract"/>
        /// </summary>
        public void Extract(IArchivingDataSourceFactory source, IUserLocator userSource, CaseInfo id, IJsonBuilder builder)
        {
            // Hands the per-work-item results to the builder, which merges them with the output of
            // other extractors.
            builder.AddWorkitemInfo(this.Extract(source, userSource, id));
        }
    }
}

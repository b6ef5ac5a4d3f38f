/*
 * Answers metadata and lookup questions for report queries: authorization filters, estimated
 * durations, entity descriptions, key column names, dimension paths, id and GUID translations, and
 * name-uniqueness checks. Most methods open a new data provider from the injected configuration,
 * bind parameters, run one query and dispose the provider in a using block; a few read from the
 * entity manager, the workflow manager or the catalog facade instead. Several lookups fall back to
 * 0, -1 or an empty model when nothing matches, while others read the first row or scalar directly
 * and so need a matching record. No state is kept between calls beyond the three injected
 * services.
 */
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.Authorization;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using PrireNor.EntityManager;
using PrireNor.WFES;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class MetadataHelper : IMetadataHelper
	{
        /// <summary>
        /// Configuration used to create a fresh provider on each call; no connection is held
        /// between calls.
        /// </summary>
        private readonly CConfiguration _dbConfig;
        private readonly IAuthorizationManager _authorizationManager;
        private readonly ICatalogServiceFacade _catalogServiceFacade;

        public MetadataHelper(CConfiguration config, IAuthorizationManager authorizationManager, ICatalogServiceFacade catalogServiceFacade)
        {
            _dbConfig = config;
            _authorizationManager = authorizationManager;
            _catalogServiceFacade = catalogServiceFacade;
        }

        public string GetWorkflowsClause(ICredential credential)
		{
			List<int> allowedProcs = _authorizationManager.GetAllowedProcess(credential);
            // An empty list yields a clause that matches no row and no IN clause is added, since
            // "IN ()" is not valid SQL.
            if (allowedProcs.Count == 0) return " AND 1 = 0 ";

            // The ids are ints, so they are joined straight into the text: [3, 7] gives " AND
            // wfc.idWfClass in (3, 7) ". The surrounding query must alias the process class table
            // as wfc.
            return string.Format(" AND wfc.idWfClass in ({0}) ", string.Join(", ", allowedProcs));
		}

		public double GetEstimateDurationByProcess(int processId)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@idWorkflow", processId);

                var estimatedDuration = provider.RunQueryScalar("SELECT wfEstimatedDuration from workflow where idWorkflow = @idWorkflow");

                // A missing workflow or a NULL estimate yields 0. Convert.ToInt32 rounds a
                // fractional numeric value to a whole number before it is returned as a double.
                if (estimatedDuration == null || estimatedDuration == DBNull.Value)
					estimatedDuration = 0;

				return Convert.ToInt32(estimatedDuration);
			}
		}

        public double GetEstimateDurationByProcess(string processGuid)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                // new Guid throws a FormatException for text that is not a GUID, before the query
                // runs.
                provider.AddParameter("@guidWorkflow", EDataType.Guid, 36, new Guid(processGuid));

                var estimatedDuration = provider.RunQueryScalar("SELECT wfEstimatedDuration from workflow where guidWorkflow = @guidWorkflow");

                if (estimatedDuration == null || estimatedDuration == DBNull.Value)
                    estimatedDuration = 0;

                return Convert.ToInt32(estimatedDuration);
            }
        }

        /**********************
        * Data section
        ***********************/
        public EntityHelperModel GetEntityModel(string entSrc)
        {
            CEntity entity = CEntityManager.GetEntity(entSrc);
            if (entity != null)
            {
                // Any exception while building the model is swallowed, so the database lookup
                // below is tried in that case too.
                try
                {
                    return new EntityHelperModel(entity.Name, entity.Source, entity.SurrogateKey, entity.Attributes[entity.DisplayAttrib].Source, (int)entity.Type, entity.EntityKeySource, entity.Id);
                }
                catch { }
            }

            // Get entity from database, when entity can't be identified in entity manager. 
            return GetEntityModelFromDatabase(entSrc);
        }

        private EntityHelperModel GetEntityModelFromDatabase(string entSrc)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@entSrc", entSrc);

                // Joining on ATTRIBNAME = entDisplayAttrib picks the entity's display attribute,
                // whose source column becomes the model's display source.
                string query = @"SELECT ENTITY.idEnt, ENTITY.entName, ENTITY.entType, ENTITY.entSurrogateKey, ATTRIB.attribsrc, ENTITY.entEKSrc 
										FROM ENTITY join ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT
										WHERE entSrc = @entSrc AND ATTRIB.ATTRIBNAME = ENTITY.entDisplayAttrib";

                DataSet resultSet = provider.RunQuery(query, "entity");

                // Only the first row is read, indexed directly, so the entity must exist together
                // with a matching display attribute.
                DataRow entityRow = resultSet.Tables["entity"].Rows[0];

                string entityName = entityRow["entName"].ToString();
                string entitySurrogateKey = entityRow["entSurrogateKey"].ToString();
                string attributeSource = entityRow["attribsrc"].ToString();
                int entityType = Convert.ToInt32(entityRow["entType"]);
                // A null entity key source becomes an empty string; the other columns are read
                // without null checks.
                string entityKeySouce = UtilCommons.IsNull(entityRow["entEKSrc"]) ? string.Empty : entityRow["entEKSrc"].ToString();
                int ident = Convert.ToInt32(entityRow["idEnt"]);

                return new EntityHelperModel(entityName, entSrc, entitySurrogateKey, attributeSource, entityType, entityKeySouce, ident);
            }
        }

		public List<string> GetColumnsFromTableName(string entName)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@entName", EDataType.VarChar, 50, entName);
                
                // Returns the attribute names of every entity with this name, so an unknown name
                // gives an empty list; the name is bound as VarChar(50).
                var sqlResult = provider.RunQuery("SELECT attribName FROM ATTRIB WHERE idEnt IN (   SELECT idEnt   FROM ENTITY   WHERE entName = @entName)", "Columns");
                var tbResult = sqlResult.Tables["Columns"];

				return tbResult.Rows.Cast<DataRow>().Select(row =>
				{
					return Convert.ToString(row["attribName"]);
				}).ToList();
			}
		}

		public string GetParametricEntityPrimaryKeyFromIdEnt(int id)
        {
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("idEnt", EDataType.Int, 4, id);

                // ENTITYKEY links the entity to its key attribute, and that attribute's name is
                // returned as the key column name.
                var value = provider.RunQueryScalar("SELECT attribName FROM ATTRIB INNER JOIN  ENTITYKEY on ENTITYKEY.idAttrib = ATTRIB.idAttrib WHERE ATTRIB.idEnt = @idEnt");
				return value.ToString();
			}
		}

		public string GetParametricEntityPrimaryKeyFromName(string tableName)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@entName", EDataType.VarChar, 50, tableName);
                // Same lookup as by id, except that the entity is found through its name.
                var value = provider.RunQueryScalar("  SELECT ATTRIB.attribName   FROM ATTRIB   INNER JOIN ENTITYKEY ON ENTITYKEY.idAttrib = ATTRIB.idAttrib   WHERE ATTRIB.idEnt IN (\tSELECT idEnt                           FROM ENTITY                           WHERE entName = @entName) ");
				return value.ToString();
			}
		}

		public bool IsReplicatedTable(string tableName)
		{
			using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@entName", EDataType.VarChar, 50, tableName);

				// Counts entities with this name that have entType 2 and entReplicated 1; any
				// count above zero gives true.
				bool replicated = Convert.ToInt32(provider.RunQueryScalar("SELECT COUNT(*) FROM ENTITY WHERE entType = 2 AND entReplicated = 1 AND entName = @entName ")) > 0;

				return replicated;
			}
		}

		public string GetSystemDimensionPathById(int dimensionId)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@idDimension", dimensionId);
                // Returns srcEntityPath as stored for the numeric id; the Guid overload below
                // reads the path from the catalog service rather than the database.
                var value = provider.RunQueryScalar("SELECT d.srcEntityPath FROM GRDIMENSION d WHERE d.idDimension = @idDimension");
				return value.ToString();
			}
		}

        public string GetSystemDimensionPathById(Guid dimensionGuid)
        {
            return _catalogServiceFacade.GetSystemDimensionById(dimensionGuid).EntityPath;
        }

        public string GetFixedDimensionPathById(Guid dimensionGuid)
        {
            return _catalogServiceFacade.GetFixedDimensionEntityPathFromGuid(dimensionGuid);
        }

		public string GetUserDimensionPathById(int dimensionId)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@idDimension", dimensionId);

				string query = @"SELECT * FROM GRUSERDIMENSION d WHERE d.idUserDimension = @idDimension";
				var resultSet = provider.RunQuery(query, "Columns");

				var tbResult = resultSet.Tables["Columns"];

				// Reads the first row of the user dimension: its stored path and the process class
				// it belongs to.
				string attributeName = tbResult.Rows[0]["srcEntityPath"].ToString();
				int idWFClass = int.Parse(tbResult.Rows[0]["idWfClass"].ToString());

				// The process class definition gives the id of its process entity; Value requires
				// GetProcessPV to return one.
				var wfDef = CWorkflowManager.WfManager.getProcessDefinition(idWFClass);
				int? idEntProc = wfDef.GetProcessPV();

				var entityProc = CEntityManager.GetEntity(idEntProc.Value);

				// The stored path is prefixed with that entity's external source, so a path p
				// under source S becomes "S.p".
				return string.Format("{0}.{1}", entityProc.ExternalSource, attributeName);
			}
		}

        public int GetTaskIdFromGuid(string guid)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                // -1 means no task has this GUID; a malformed string throws from new Guid first.
                provider.AddParameter("@guidTask", EDataType.Guid, 36, new Guid(guid));

                var estimatedDuration = provider.RunQueryScalar("SELECT idTask FROM TASK where guidTask = @guidTask");

                if (estimatedDuration == null || estimatedDuration == DBNull.Value)
                    estimatedDuration = -1;

                return Convert.ToInt32(estimatedDuration);
            }
        }

        public int GetWorkflowIdFromGuid(string guid)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@guidTask", EDataType.Guid, 36, new Guid(guid));

                // Finds a task by its GUID and returns the workflow that task belongs to, or -1
                // when none matches.
                var id = provider.RunQueryScalar("SELECT idWorkflow FROM TASK where guidTask = @guidTask");

                if (id == null || id == DBNull.Value)
                    id = -1;

                return Convert.ToInt32(id);
            }
        }

		public int GetWfClassIdFromWorkflowId(int idworkflow)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@idworkflow", EDataType.Int, 4, idworkflow);

				// -1 when the workflow id is unknown.
				var id = provider.RunQueryScalar("SELECT idWFClass FROM WORKFLOW where idWorkflow = @idworkflow");

				if (id == null || id == DBNull.Value)
					id = -1;

				return Convert.ToInt32(id);
			}
		}

		public string GetWfClassGuidFromWorkflowId(int idworkflow)
		{
			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				provider.AddParameter("@idworkflow", EDataType.Int, 4, idworkflow);

				string query = "SELECT wfc.guidWFClass  FROM WORKFLOW w INNER JOIN wfclass wfc ON wfc.idWfClass = w.idWFClass WHERE idWorkflow = @idworkflow";

				var id = provider.RunQueryScalar(query);

				// When nothing matches, the returned text is "-1", not null or empty.
				if (id == null || id == DBNull.Value)
					id = -1;

				return id.ToString();
			}
		}

        /// <summary>
        /// True when a counter of this user in the given workflow already has this name; counters
        /// are tied to the workflow through their task.
        /// </summary>
        public bool CounterNameExists(string Name, int userId, int idProcess, int? idCounter)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                string sqlCounter = "SELECT COUNT(idCounter) FROM GRCOUNTER gr "
                + "INNER JOIN TASK t ON t.idTask = gr.idTask "
                + "WHERE gr.counterName = @counterName AND t.idWorkflow = @idWorkflow AND gr.idUser = @idUser ";

                provider.AddParameter("@counterName", EDataType.VarChar, 100, Name);
                provider.AddParameter("@idWorkflow", EDataType.Int, 4, idProcess);
                provider.AddParameter("@idUser", EDataType.Int, 4, userId);

                // When editing, the counter's own id is excluded so keeping its current name is
                // not reported as a clash; the parameter is added only together with the clause
                // that uses it.
                if (idCounter.HasValue)
                {
                    sqlCounter += " AND idCounter <> @idCounter ";
                    provider.AddParameter("@idCounter", EDataType.Int, 4, idCounter.Value);
                }

                object value = provider.RunQueryScalar(sqlCounter);

                // A null result is mapped to -1, which compares as false.
                if (value == null || value == DBNull.Value)
                {
                    value = -1;
                }

                return Convert.ToInt32(value) > 0;
            }
        }

        /// <summary>
        /// Same check as CounterNameExists, for custom phases matched to the workflow through their
        /// starting task, idTaskFrom.
        /// </summary>
        public bool StopWatchNameExists(string Name, int userId, int idProcess, int? idStopWatch)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                string sqlCustomPhase = "SELECT COUNT(idCustomPhase) FROM GRCUSTOMPHASE gr "
                + "INNER JOIN TASK t "
                + " ON t.idTask = gr.idTaskFrom "
                + "WHERE cphName = @stopWatchName AND t.idWorkflow = @idWorkflow AND idUser = @idUser ";

                provider.AddParameter("@stopWatchName", EDataType.VarChar, 100, Name);
                provider.AddParameter("@idWorkflow", EDataType.Int, 4, idProcess);
                provider.AddParameter("@idUser", EDataType.Int, 4, userId);

                if (idStopWatch.HasValue)
                {
                    sqlCustomPhase += " AND idCustomPhase <> @idStopWatch ";
                    provider.AddParameter("@idStopWatch", EDataType.Int, 4, idStopWatch.Value);
                }

                object value = provider.RunQueryScalar(sqlCustomPhase);

                if (value == null || value == DBNull.Value)
                {
                    value = -1;
                }

                return Convert.ToInt32(value) > 0;
            }
        }

		public List<string> GetGuidsFromAuthorizedWorkflows(List<int> wfclassIds)
		{
			// An empty list returns at once with no query, since an empty IN list is not valid
			// SQL.
			if (wfclassIds.Count == 0)
				return new List<string>();

			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
			{
				List<string> processGuids = new List<string>();

				string sql = "SELECT guidWFClass FROM WFCLASS WHERE idWFClass IN ({LIST_WFCLASS})";
				// The ids are ints, so joining them into the text gives, for example, IN (4,9).
				sql = sql.Replace("{LIST_WFCLASS}", string.Join(",", wfclassIds));

				DataTable dt = provider.RunQuery(sql, "DATA").Tables["DATA"];

				for(int i = 0; i < dt.Rows.Count; i++)
				{
					// Each GUID is wrapped in single quotes, so a value g comes back as 'g'.
					string processGuid = string.Format(@"'{0}'", dt.Rows[i]["guidWFClass"]);
					processGuids.Add(processGuid);
				}

				return processGuids;
			}
		}

        // Get the process id and name of a subprocess and the process of maintain entity (PV)
        public WorkflowInformationModel GetEmbeddedProcessInfo(int workflowId)
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@workflowId", EDataType.Int, 4, workflowId);

                const string sql = @"SELECT wfc.wfclsDisplayName AS processName, w.idWorkflow AS processId, wfc.idwfclass AS idwfclass, wfc.guidwfclass, w.guidWorkflow FROM WORKFLOW w INNER JOIN WFCLASS wfc ON wfc.idWFClass = w.idWFClass WHERE w.idWorkflow = @workflowId ";

                DataTable dt = provider.RunQuery(sql, "DATA").Tables["DATA"];

                // With no matching workflow, an empty model with default fields is returned below.
                if (dt.Rows.Count > 0)
                {
                    // ProcessId and ProcessGuid identify the workflow itself, while WfClassId and
                    // WfClassGuid identify its process class.
                    return new WorkflowInformationModel
                    {
                        ProcessName = dt.Rows[0]["processName"].ToString(),
                        ProcessId = Convert.ToInt32(dt.Rows[0]["processId"]),
                        ProcessGuid = dt.Rows[0]["guidWorkflow"].ToString(),
						WfClassId = Convert.ToInt32(dt.Rows[0]["idwfclass"]),
						WfClassGuid = dt.Rows[0]["guidwfclass"].ToString()
					};
                }
            }

            return new WorkflowInformationModel();
        }

        public bool ParametricEntityHasEntityKey(int id)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@idEnt", EDataType.Int, 4, id);

                // Any key attribute makes the result true; the count is parsed from its text form.
                int quantity = int.Parse(provider.RunQueryScalar("SELECT count(attribName) FROM ATTRIB INNER JOIN  ENTITYKEY on ENTITYKEY.idAttrib = ATTRIB.idAttrib WHERE ATTRIB.idEnt = @idEnt").ToString());
                return quantity >= 1;
            }
        }

        public int GetProcessEntityFromWorkflowId(int idworkflow)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                provider.AddParameter("@idworkflow", EDataType.Int, 4, idworkflow);

                // Runs the same query as GetWfClassIdFromWorkflowId and so returns the workflow's
                // idWFClass, or -1.
                var id = provider.RunQueryScalar("SELECT idWFClass FROM WORKFLOW where idWorkflow = @idworkflow");

                if (id == null || id == DBNull.Value)
                    id = -1;

                return Convert.ToInt32(id);
            }
        }
    }
}

/*
 * Reads process class data straight from the database. Each method takes a new provider from the
 * data service factory inside a using block, binds its parameters, runs one query and maps the
 * rows by column name. GetWFClassItems lists displayed, undeleted classes with their workflows'
 * active and deleted flags. The internal methods resolve a class id to its guid and list the
 * sub-process ids used by tasks of the class's active workflow, one from base tables and one from
 * VWBA views. Disposal only records a flag.
 */
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Metadata;
using System.Data;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Process Authorization Services
    /// </summary>
    internal class ProcessAuthorizationManagerService : IProcessAuthorizationManagerService
    {
        /// <summary>
        /// Indicates whether the object was disposed
        /// </summary>
        private bool disposed = false;


        /// <summary>
        /// The inner join yields one row per workflow of each class, so a class with several
        /// workflows appears several times. The deleted column returned is the workflow's, not the
        /// class's.
        /// </summary>
        private string getWFClassItemsQuery = @"SELECT WFCLASS.idWfClass, 
                                                       WFCLASS.guidWfClass, 
                                                       WORKFLOW.deleted, 
                                                       WORKFLOW.wfActive
                                                 FROM WFCLASS
                                                 INNER JOIN WORKFLOW
                                                 ON WFCLASS.idWfClass = WORKFLOW.idWfClass
                                                 WHERE WFCLASS.display = @display
                                                 AND WFCLASS.deleted = @deleted";

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessAuthorizationManagerService"/> class.
        /// </summary>
        public ProcessAuthorizationManagerService()
        {

        }


        /// <summary>
        /// Close object
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        ~ProcessAuthorizationManagerService()
        {
            // Calling Dispose from the finalizer only sets the flag, since no provider stays open
            // between calls.
            Dispose();
        }


        /// <summary>
        /// Gets all the authorized process items (active and deleted process with guids)
        /// </summary>
        /// <returns>List of authorized process items (all process: active and deleted process with guids)</returns>
        public List<WfClassIds> GetWFClassItems()
        {
            using (IDataProvider facade = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Parameter classes and data types depend on the provider, Decimal for Oracle and
                // Int for SQL Server. Both bind display to 1 and deleted to 0.
                if (facade.ProviderType == EProviderType.Oracle)
                {
                    COracleParameter oParameter1 = new COracleParameter("@display", EDataType.Decimal, 1, 1);
                    COracleParameter oParameter2 = new COracleParameter("@deleted", EDataType.Decimal, 1, 0);
                    facade.AddParameter(oParameter1);
                    facade.AddParameter(oParameter2);
                }
                else if (facade.ProviderType == EProviderType.MSSqlClient)
                {
                    CSqlParameter oParameter1 = new CSqlParameter("@display", EDataType.Int, 1, 1);
                    CSqlParameter oParameter2 = new CSqlParameter("@deleted", EDataType.Int, 1, 0);
                    facade.AddParameter(oParameter1);
                    facade.AddParameter(oParameter2);
                }
                // The table is read back under the same name that was passed to RunQuery.
                DataTable data = facade.RunQuery(getWFClassItemsQuery, "WFCLASS").Tables["WFCLASS"];

                var result = new List<WfClassIds>();

                foreach (DataRow item in data.Rows)
                {
                    // Convert.ToBoolean maps any nonzero number to true, so an Oracle decimal 1
                    // and a SQL Server int 1 both give true. new Guid throws FormatException when
                    // the stored text is not a guid.
                    result.Add(new WfClassIds
                    {
                        Id = Convert.ToInt32(item["idWfClass"]),
                        Guid = new Guid(item["guidWfClass"].ToString()),
                        Active = Convert.ToBoolean(item["wfActive"]),
                        Deleted = Convert.ToBoolean(item["deleted"])
                    });
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the process guid given the process id
        /// </summary>
        /// <returns>Process guid</returns>
        internal Guid GetWfClassGuidById(int iWfClass)
        {
            using (IDataProvider facade = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "SELECT guidWfClass FROM WFCLASS WHERE idWfClass = @iWfClass";

                facade.AddParameter("@iWfClass", EDataType.Int, 4, (object)iWfClass);

                // Parsing the scalar's string form accepts either a text or a guid column value.
                // Text that is not a guid raises FormatException.
                return new Guid(facade.RunQueryScalar(query).ToString());
            }
        }

        
        /// <summary>
        /// Get a list of items of type WFClass from table Task
        /// </summary>
        /// <returns>List of Int</returns>
        internal List<int> GetSubWFClassItems(int iWfClass)
        {
            using (IDataProvider facade = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // The inner select is compared with =, so it must return at most one active
                // workflow for the class. When it returns none, no task rows match and the list is
                // empty. Without DISTINCT, a sub-process used by several tasks is listed once per
                // task.
                string query = "SELECT idSubWfClass " +
                            "FROM TASK " +
                            "WHERE (NOT (idSubWfClass IS NULL)) " +
                                "AND (idWorkflow = " +
                                    "(SELECT WORKFLOW.idWorkflow " +
                                    "FROM WORKFLOW INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass " +
                                    "WHERE (WORKFLOW.wfActive = 1) AND (WFCLASS.idWfClass = @iWfClass)))";

                facade.AddParameter("@iWfClass", EDataType.Int, 4, iWfClass);
                // WFCLASS is only the name given to the result table, not the table queried.
                DataTable oDataTable = facade.RunQuery(query, "WFCLASS").Tables["WFCLASS"];

                List<int> alResult = new List<int>();
                foreach (DataRow drWFClass in oDataTable.Rows)
                {
                    alResult.Add(Convert.ToInt32(drWFClass["idSubWfClass"]));
                }
                return alResult;
            }
        }

        /// <summary>
        /// Get a list of items of type WFClass from table VWBA_Task
        /// </summary>
        /// <returns>List of Int</returns>
        internal List<int> GetSubWorkflowItems(int iWfClass)
        {
            using (IDataProvider facade = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Same shape as GetSubWFClassItems but over the VWBA_ views and sub-workflow ids,
                // with DISTINCT so each id appears once. For example, tasks pointing to 7, 7 and 9
                // give 7 and 9.
                string query = "SELECT DISTINCT idSubWorkflow " +
                            "FROM VWBA_TASK " +
                            "WHERE (NOT (idSubWorkflow IS NULL)) " +
                                "AND (idWorkflow = " +
                                    "(SELECT VWBA_WORKFLOW.idWorkflow " +
                                    "FROM VWBA_WORKFLOW INNER JOIN VWBA_WFCLASS ON VWBA_WORKFLOW.idWFClass = VWBA_WFCLASS.idWfClass " +
                                    "WHERE (VWBA_WORKFLOW.wfActive = 1) AND (VWBA_WFCLASS.idWfClass = @iWfClass)))";
                
                facade.AddParameter("@iWfClass", EDataType.Int, 4, iWfClass);
                DataTable oDataTable = facade.RunQuery(query, "WFCLASS").Tables["WFCLASS"];

                List<int> alResult = new List<int>();
                foreach (DataRow drWFClass in oDataTable.Rows)
                {
                    alResult.Add(Convert.ToInt32(drWFClass["idSubWorkflow"]));
                }
                return alResult;
            }
        }
    }
}

/*
 * Reads entity and task metadata from the database through a provider that is created per call
 * from the data service factory, using a lazily loaded default configuration. Each query method
 * opens its own provider, runs one SELECT and hands the provider to DisposeDataProvider in a
 * finally block. The provider is therefore released even when the query throws, unless it is
 * inside a transaction.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System.Data;
using System.Linq;
using System.Text;

namespace PrireNor.EntityManager.DA
{
    internal class DataBaseDA : IDataBaseDA
    {
        #region Constants

        /// <summary>
        /// Task type codes compared with TASK.idTaskType; GetEntityTaskAttributes binds each one as
        /// its own Int parameter instead of writing it into the SQL text.
        /// </summary>
        private const int UserInteractionTaskType = 2;
        private const int SubProcessTaskType = 7;
        private const int SubProcessMultiInstanceTaskType = 14;
        private const int WaitTaskType = 11;
        private const int SingletonTaskType = 21;
        private const int EventTaskType = 12;

        #endregion Constants

        #region Fields

        private Prirenor.DA.CConfiguration _configuration;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Reads CConfiguration.DefaultConfiguration on first use and keeps it in _configuration,
        /// so later providers reuse the same object; while the default is null, it is read again on
        /// every access.
        /// </summary>
        private Prirenor.DA.CConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = Prirenor.DA.CConfiguration.DefaultConfiguration;
                }
                return _configuration;
            }
        }

        #endregion Properties

        /// <summary>
        /// Creates a new provider on each call; the caller owns it and must pass it to
        /// DisposeDataProvider.
        /// </summary>
        internal Prirenor.DA.IDataProvider getDataProvider()
        {
            return Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration);
        }

        /// <summary>
        /// Disposes only when the provider is not in a transaction, so one taking part in a
        /// transaction stays open; a null argument, as when getDataProvider threw, is ignored.
        /// </summary>
        private void DisposeDataProvider(Prirenor.DA.IDataProvider m_oDataProvider)
        {
            if ((m_oDataProvider != null))
            {
                if (!m_oDataProvider.InTransaction)
                {
                    m_oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Perform a query from a create dataQueryFill
        ///  Example query -> "SELECT nameTable.nameF1,nameTable.nameF2 FROM nameTable"
        /// </summary>
        /// <param name="dataQueryFill">Receive the table name and the field names.</param>
        /// <returns>Result of the query.</returns>
        public DataSet GetEntityAttributes(DataQueryFill dataQueryFill)
        {
            Prirenor.DA.IDataProvider m_oDataProvider = null;
            try
            {
                m_oDataProvider = getDataProvider();
                // The field list comes from getNameFields: fields a and b with table T give SELECT
                // a,b FROM and then T as quoted by the provider, and no fields give SELECT *.
                string strQuery = string.Format("SELECT {0} FROM {1}", dataQueryFill.getNameFields(), m_oDataProvider.GetQuotedName(dataQueryFill.NameTable));
                // The table name also names the result table inside the returned DataSet.
                return m_oDataProvider.RunQuery(strQuery, dataQueryFill.NameTable);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Gets the task attributes
        /// </summary>
        /// <param name="dataQueryFill">The data query fill.</param>
        /// <returns></returns>
        public DataSet GetEntityTaskAttributes(DataQueryFill dataQueryFill)
        {
            IDataProvider m_oDataProvider = null;
            var sSql = new StringBuilder();

            try
            {
                m_oDataProvider = getDataProvider();
                // Follows TASK through WORKFLOW, WFCLASS and CATEGORY to APPLICATION, so each task
                // row carries its workflow version, class and application identifiers.
                sSql.AppendFormat(@"SELECT TASK.idTask, TASK.guidTask, TASK.tskDisplayName, WORKFLOW.wfVersion, WFCLASS.guidWFClass, WFCLASS.wfclsDisplayName, APPLICATION.appDisplayName, APPLICATION.guidApplication FROM TASK INNER JOIN WORKFLOW ON TASK.idWorkflow = WORKFLOW.idWorkflow INNER JOIN WFCLASS ON WORKFLOW.idWfClass = WFCLASS.idWfClass INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication WHERE TASK.idTaskType IN (@UserInteraction,@SubProcess,@SubProcessMultiInstance,@Wait,@Singleton,@Event) ");

                m_oDataProvider.AddParameter("@UserInteraction", EDataType.Int, 4, UserInteractionTaskType);
                m_oDataProvider.AddParameter("@SubProcess", EDataType.Int, 4, SubProcessTaskType);
                m_oDataProvider.AddParameter("@SubProcessMultiInstance", EDataType.Int, 4, SubProcessMultiInstanceTaskType);
                m_oDataProvider.AddParameter("@Wait", EDataType.Int, 4, WaitTaskType);
                m_oDataProvider.AddParameter("@Singleton", EDataType.Int, 4, SingletonTaskType);
                m_oDataProvider.AddParameter("@Event", EDataType.Int, 4, EventTaskType);

                // Only NameTable is taken from dataQueryFill here, as the name of the result
                // table.
                return m_oDataProvider.RunQuery(sSql.ToString(), dataQueryFill.NameTable);

            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }
    }
}

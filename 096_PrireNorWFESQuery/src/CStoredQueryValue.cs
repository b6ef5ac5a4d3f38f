namespace PrireNor.WFES.Query
{
    using System;
	using System.Data;
    using Prirenor.UtilCommon;
    using PrireNor.Defs;

	using PrireNor.WFES.Query.DA;

    /// <summary>
    /// Holds objects representing the metadata for a Stored Query Value
    /// </summary>
    public class CStoredQueryValue :IDisposable
    {
        #region Class - level objects

        /// <summary>
        /// Id of the stored query value
        /// </summary>
        private int		m_idStoredQueryValue;

        /// <summary>
        /// id of the stored query to which this value belongs
        /// </summary>
        private int		m_idStoredQuery;
    
        /// <summary>
        /// id of the rendered object to which this query is assigned
        /// </summary>
        private int		m_idRender;
    
        /// <summary>
        /// value stored in the Query Form for this rendered object
        /// </summary>
        private object	m_oValue;

        /// <summary>
        /// Id of the rule to be applied to this value in order to determine the final value for the query
        /// </summary>
        private int		m_idRuleForValue;

        /// <summary>
        /// if the rendered object is to be included in the output results for a query, this
        /// holds the order for that rendered object.
        /// </summary>
        private short		m_iOutputOrder;

        /// <summary>
        /// If a sorting is to be applied to the values in the output results, this holds
        /// the sorting order for that rendered object.
        /// </summary>
        private short		m_iSortOrder;

        /// <summary>
        /// Indicates whether this stored query value is to be included in the results
        /// </summary>
        private bool	m_bInclude;

        /// <summary>
        /// object querys a DataProvider for info regarding the Stored Query Value
        /// </summary>
        protected CStoredQueryValueDA	m_oStoredQueryValueDA;

        private bool m_bDisposed = false;
        #endregion

        #region Constructors and Destructor 

        /// <summary>
        /// Creates an empty Stored Query Value
        /// </summary>
        internal CStoredQueryValue()
        {
            // Uses -1 as the id and loads nothing from the database.
            this.InitializeMembers();
            this.m_idStoredQueryValue = -1;
        }

        /// <summary>
        /// Creates a stored query value using the given id
        /// </summary>
        /// <param name="idStoredQueryValue">Id of the stored query value whose metadata will be loaded</param>
        public CStoredQueryValue(int idStoredQueryValue)
        {
            this.InternalGetStoredQueryValue(idStoredQueryValue);
        }

        /// <summary>
        /// Creates the stored query value object using a given datarow
        /// </summary>
        /// <param name="storedQueryValueRow">DataRow object containing the stored query value's metadata</param>
        internal CStoredQueryValue(DataRow storedQueryValueRow)
        {
            this.InternalGetStoredQueryValue(storedQueryValueRow);
        }

        public void Dispose()
        {
            if(!m_bDisposed)
            {
                m_oStoredQueryValueDA.Dispose();
                m_bDisposed = true;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Id of the stored query value
        /// </summary>
        public int Id
        {
            get { return m_idStoredQueryValue; }
        }

        /// <summary>
        /// id of the stored query to which this value belongs
        /// </summary>
        public int idStoredQuery
        {
            get { return m_idStoredQuery; }
            set { m_idStoredQuery = value; }
        }

        /// <summary>
        /// id of the rendered object to which this query is assigned
        /// </summary>
        public int idRender
        {
            get { return m_idRender; }
            set { m_idRender = value; }
        }

        /// <summary>
        /// value stored in the Query Form for this rendered object
        /// </summary>
        public object Value
        {
            get { return m_oValue; }
            set { m_oValue = value; }
        }

        /// <summary>
        /// Id of the rule to be applied to this value in order to determine the final value for the query
        /// </summary>
        public int idRuleForValue
        {
            get { return m_idRuleForValue; }
            set { m_idRuleForValue = value; }
        }

        /// <summary>
        /// if the rendered object is to be included in the output results for a query, this
        /// holds the order for that rendered object.
        /// </summary>
        public short OutputOrder
        {
            get { return m_iOutputOrder; }
            set { m_iOutputOrder = value; }
        }

        /// <summary>
        /// If a sorting is to be applied to the values in the output results, this holds
        /// the sorting order for that rendered object.
        /// </summary>
        public short SortOrder
        {
            get { return m_iSortOrder; }
            set { m_iSortOrder = value; }
        }

        /// <summary>
        /// Indicates whether this stored query value is to be included in the results
        /// </summary>
        public bool IncludeInResults
        {
            get { return m_bInclude; }
            set { m_bInclude = value; }
        }
        #endregion

        #region Class Methods

        /// <summary>
        /// Updates the row in the database for the stored query value represented in this object
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // Writes every field back, including fields changed through the setters since loading.
            return m_oStoredQueryValueDA.UpdateStoredQueryValue(m_idStoredQueryValue, m_idStoredQuery, m_idRender, m_oValue, m_idRuleForValue, m_iOutputOrder, m_iSortOrder, m_bInclude);
        }

        /// <summary>
        /// Deletes the row in the database for the stored query value represented in this object
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            return m_oStoredQueryValueDA.DeleteStoredQueryValue(m_idStoredQueryValue);
        }

        #endregion

        #region Support methods

        private void InitializeMembers()
        {
            m_oStoredQueryValueDA = new CStoredQueryValueDA();
        }

        private void InternalGetStoredQueryValue(int idStoredQueryValue)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Get the metadata from the database
            this.m_idStoredQueryValue = idStoredQueryValue;

            DataTable dt = m_oStoredQueryValueDA.GetStoredQueryValue(this.m_idStoredQueryValue);
            // Exactly one row is valid; none or several throw the stored-query errors below.
            if (dt.Rows.Count == 1)
                this.SetFieldsFromDataRow(dt.Rows[0]);
            else if (dt.Rows.Count > 1)
            {
                throw new CStoredQueryException(BaseApplicationException.ENumberError.e814, CResources.GetResourceString("CStoredQuerValue_Duplicated", "CStoredQueryValue - Error in Stored Query Value definition: Key duplicated."));
            }
            else if (dt.Rows.Count == 0)
            {
                throw new CStoredQueryException(BaseApplicationException.ENumberError.e803, CResources.GetResourceString("CStoredQuerValue_NotFound", "CStoredQueryValue - Stored Query Value not found."));
            }

            dt.Dispose();
        }

        private void InternalGetStoredQueryValue(DataRow storedQueryValueRow)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Assign local member variables from given DataRow
            this.m_idStoredQueryValue = Convert.ToInt32(storedQueryValueRow["idStoredQueryValue"]);
            this.SetFieldsFromDataRow(storedQueryValueRow);
        }

        private void SetFieldsFromDataRow(DataRow drStoredQueryValue)
        {
            this.m_idStoredQuery = Convert.ToInt32(drStoredQueryValue["idStoredQuery"]);
            this.m_idRender = Convert.ToInt32(drStoredQueryValue["idRender"]);
            // A null sqvValue becomes a C# null, which is also what AddValue writes for a new
            // value.
            this.m_oValue = (drStoredQueryValue["sqvValue"] != System.DBNull.Value) ? drStoredQueryValue["sqvValue"] : null;
            // A null rule becomes -1, the same default AddValue writes.
            this.m_idRuleForValue = (drStoredQueryValue["idRuleForValue"] != System.DBNull.Value) ? Convert.ToInt32(drStoredQueryValue["idRuleForValue"]) : -1;
            // These columns must be non-null and fit a short or bool, or the conversions throw.
            this.m_iOutputOrder = Convert.ToInt16(drStoredQueryValue["sqvOutputOrder"]);
            this.m_iSortOrder = Convert.ToInt16(drStoredQueryValue["sqvSortOrder"]);
            this.m_bInclude = Convert.ToBoolean(drStoredQueryValue["sqvInclude"]);
        }		

        #endregion        
    }
}

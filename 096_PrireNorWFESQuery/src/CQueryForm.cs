namespace PrireNor.WFES.Query
{
    using System;
    using System.Data;
    using PrireNor.Defs;
    using Prirenor.UtilCommon;
    using Prirenor.DA.Defs;
    using Prirenor.Interfaces.Entities;

    using DA; 

    /// <summary>
    /// Holds objects representing the metadata for a Query Form
    /// </summary>
    public class CQueryForm: IDisposable
    {
        #region Class - level variables

        /// <summary>
        /// object querys a DataProvider for info regarding the Query Form
        /// </summary>
        protected CQueryFormDA		m_oQueryFormDA;

        /// <summary>
        /// object querys a DataProvider for info regarding the Stored Queries
        /// </summary>
        protected CStoredQueryDA	m_oStoredQueryDA;

        private bool m_bDisposed = false;

        #endregion

		#region Constructors & Destructor

		/// <summary>
		/// Uses -1 as the form id and loads nothing from the database.
		/// </summary>
		internal CQueryForm()
		{
            this.InitializeMembers();
            this.Id = -1;
        }

        /// <summary>
        /// Loads the query form definition from the database
        /// </summary>
        /// <param name="idQueryForm">Id for the Query Form</param>
        public CQueryForm(int idQueryForm, int idUser)
		{
            this.InternalGetQueryForm(idQueryForm, idUser);
		}

        /// <summary>
        /// Creates the query form object using a given datarow
        /// </summary>
        /// <param name="queryFormRow">DataRow object containing the query form's metadata</param>
        /// <param name="idUser">Id for the current logged in user</param>
        public CQueryForm(DataRow queryFormRow, int idUser)
        {
            this.InternalGetQueryForm(queryFormRow, idUser);
        }

        /// <summary>
        /// Dispose all resources excetuded inside this object.
        /// </summary>
        public void Dispose()
        {
            // The flag makes a second Dispose call do nothing, so the data objects and stored
            // queries are released only once.
            if(!m_bDisposed)
            {
                m_oQueryFormDA.Dispose();
                m_oStoredQueryDA.Dispose();
                foreach(CStoredQuery oStoredQuery in this.StoredQueries.Values)
                    oStoredQuery.Dispose();
                // Iterating a SortedList yields DictionaryEntry items, not stored queries, so this
                // cast fails as soon as the shared list holds any entry.
                foreach(CStoredQuery oStoredQueryForAllUsers in this.StoredQueriesForAllUsers)
                    oStoredQueryForAllUsers.Dispose();
                this.StoredQueries.Clear();
                this.StoredQueriesForAllUsers.Clear();
                m_bDisposed = true;
            }
        }
		#endregion

		#region Properties

        /// <summary>
        /// Id of the query form
        /// </summary>
        public int Id { get; private set;}


        /// <summary>
        /// Guid of the Query Form
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Name of the query form
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Name that the query form will have to be displayed to the user.
        /// </summary>
        public string DisplayName { get; private set;}

        /// <summary>
        /// Description of the query form
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Help text of the query form
        /// </summary>
        public string HelpText { get; private set; }

        /// <summary>
        /// Id for the form objec assigned to the query form
        /// </summary>
        public int idForm { get; private set; }

        /// <summary>
        /// Id for the entity that the form belongs to
        /// </summary>
        public int idEnt { get; private set;}

        /// <summary>
        /// Indicates if this Query Form can be executed on processes that do not use its form
        /// </summary>
        public bool AllAppsSearch { get; private set; }

        /// <summary>
        /// Indicates whether a Query can be performed by all users or only by their creator
        /// </summary>
        public bool SearchAllUsers { get; private set; }

        /// <summary>
        /// Holds the stored queries that belong to the current user
        /// </summary>
        public CStoredQueriesList StoredQueries { get; private set; }

        /// <summary>
        /// Holds the stored queries that will be available for all users
        /// </summary>
        public CStoredQueriesList StoredQueriesForAllUsers { get; private set; }

        /// <summary>
        /// The entity type of this query form
        /// </summary>
        /// <value>The entity type.</value>
        public EntityType EntType { get; private set; }
		#endregion

        #region Class methods

        /// <summary>
        /// Returns all query forms metadata
        /// </summary>
        /// <param name="unMigrated">True: only unmigrated Query Forms; False: all Query Forms</param>
        /// <returns>A dataview containing the Query Forms metadata</returns>
        public static DataView GetAllQueryForms(bool unMigrated = false)
        {
            CQueryFormDA oQueryFormDA = null;
            try
            {
                oQueryFormDA = new CQueryFormDA();
                // The data object is disposed here and again in the finally block, so its Dispose
                // must tolerate being called twice.
                DataView dv =  unMigrated? oQueryFormDA.GetUnMigratedQueryForms().DefaultView: oQueryFormDA.GetAllQueryForms().DefaultView;
                oQueryFormDA.Dispose();
                dv.Sort = "qfAllAppsSearch DESC, entType, entDisplayName, qfDisplayName";
                return dv;
            }
            finally
            {
                // Runs after the construction above; if that constructor throws, the variable is
                // still null and this call raises a NullReferenceException that hides the first
                // error.
                oQueryFormDA.Dispose();
            }
        }

        /// <summary>
        /// Adds a new stored query for this query form
        /// </summary>
        /// <param name="sName">Name of the stored query to create</param>
        /// <param name="sDescription">Description of the stored query to create</param>
        /// <param name="idUser">Id of the user creating the stored query</param>
        /// <returns>The newly created stored query</returns>
        public CStoredQuery AddStoredQuery(string sName, string sDescription, int idUser)
        {
            // Names are keys of the sorted list, so a clash gets a numeric suffix; for example
            // "Open" becomes "Open_1" when "Open" is taken.
            string AddName = getNewName(sName);

            int iId = m_oStoredQueryDA.AddStoredQuery(AddName, sDescription, idUser, this.Id);
            // The new query is loaded back from the database by the id just inserted, so it
            // carries the stored values instead of the arguments.
            StoredQueries.Add(AddName, new CStoredQuery(iId));
	
            return StoredQueries[AddName];
        }

        /// <summary>
        /// Renames a stored query; if the new name is already used by another query of this user,
        /// it retries with a suffixed name until the name is free.
        /// </summary>
        public CStoredQuery UpdateStoredQuery (int idStoredQuery, string sName, string sDescription, int idUser)
        {
            CStoredQuery oExistingStoredQuery = new CStoredQuery(idStoredQuery);

            // Both comparisons ignore case, so a change that only alters letter case is treated as
            // no change at all.
            if (string.Compare(sName, oExistingStoredQuery.Name, true) == 0 &&
                string.Compare(sDescription, oExistingStoredQuery.Description, true) == 0)
                return oExistingStoredQuery;

            // Proceeds when the name is free, or when it equals the current name ignoring case;
            // SortedList keys use the default comparer, so that membership test itself is
            // case-sensitive.
            if (!StoredQueries.ContainsKey(sName) ||
                (string.Compare(sName, oExistingStoredQuery.Name, true) == 0))
            {
                m_oStoredQueryDA.UpdateStoredQuery(idStoredQuery, sName, sDescription, idUser, this.Id);
                    
                // The old key is removed before the new one is added so a name kept unchanged does
                // not collide with itself.
                StoredQueries.Remove(oExistingStoredQuery.Name);
                StoredQueries.Add(sName, new CStoredQuery(idStoredQuery));
                if(oExistingStoredQuery != null) oExistingStoredQuery.Dispose();
                return StoredQueries[sName];
            }
            string AddName = getNewName(sName);

            // getNewName already caps suffixed names at 26 chars; here a result of 26 or more is
            // rebuilt from the first 24 chars, which needs sName to have at least 24 chars.
            if (AddName.Length >= 26)
                AddName = getNewName(sName.Substring(0, 24));
                
            // The recursion ends because the suffixed name is not a key of the list, so the second
            // test passes on the next call.
            return this.UpdateStoredQuery(idStoredQuery, AddName, sDescription, idUser);
        }

        public void UpdateStoredQueryExtendedValues(int idStoredQuery, bool bSearchAllUsers, EProcessState processState)
        {
            m_oStoredQueryDA.UpdateStoredQueryExtendedValues(idStoredQuery, bSearchAllUsers, processState); 
        }

        /// <summary>
        /// Searches the current user's queries by id; only a query found in that list is removed
        /// from memory and deleted in the database.
        /// </summary>
        public bool DeleteStoredQuery (int idStoredQuery)
        {
            CStoredQuery oStoredQuery = null;
            foreach (CStoredQuery oExistingStoredQuery in StoredQueries.Values)
            {
                if (oExistingStoredQuery.Id == idStoredQuery)
                    oStoredQuery = oExistingStoredQuery;
            }

            if (oStoredQuery != null)
            {
                StoredQueries.Remove(oStoredQuery.Name);
                m_oStoredQueryDA.DeleteStoredQuery(idStoredQuery); 
            }
            else
                oStoredQuery = StoredQueries[string.Empty];

            // Reached only after a successful delete, because a missing id throws above.
            return true;
        }
       
        public DataTable GetFormVersionsForRender(int idRender)
        {
            // Uses its own data object rather than the instance one, so the call does not depend
            // on this form's lifetime.
            CQueryFormDA oQueryFormDA = null;
            try
            {
                oQueryFormDA = new CQueryFormDA();

                return oQueryFormDA.GetFormVersionsForRender(idRender);
            }
            finally
            {
                // If the constructor above throws, the variable is null and this call throws a
                // NullReferenceException in its place.
                oQueryFormDA.Dispose();
            }
        }
        #endregion

        #region Support methods

        /// <summary>
        /// Must run before any load step, since loading writes into these lists and queries through
        /// these data objects.
        /// </summary>
        private void InitializeMembers()
        {
            m_oQueryFormDA	= new CQueryFormDA();
            m_oStoredQueryDA	= new CStoredQueryDA();
            this.StoredQueries	= new CStoredQueriesList();
            this.StoredQueriesForAllUsers = new CStoredQueriesList();
        }
        private void InternalGetQueryForm(int idQueryForm, int idUser)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Load form object from the db 
            this.LoadMetadata(idQueryForm);
            
            // 3. Load related objects
            this.LoadRelatedObjects(idUser);
        }

        /// <summary>
        /// Takes the id and fields from a row the caller already fetched, which skips the metadata
        /// query of the id-based path.
        /// </summary>
        private void InternalGetQueryForm(DataRow queryFormRow, int idUser)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Assign local member variables from given DataRow
            this.Id = Convert.ToInt32(queryFormRow["idQueryForm"]);
            this.SetFieldsFromDataRow(queryFormRow);
            
            // 3. Load related objects
            this.LoadRelatedObjects(idUser);
        }

        private void LoadMetadata(int idQueryForm)
        {
            this.Id = idQueryForm;

            using(System.Data.DataTable dt = m_oQueryFormDA.GetQueryFormMetaData(this.Id))
            {
                // Exactly one row is valid; several rows mean a duplicated key and none means not
                // found, and both throw.
                if (dt.Rows.Count == 1)
                    this.SetFieldsFromDataRow(dt.Rows[0]);
                else if (dt.Rows.Count > 1)
                {
                    throw new CWIQueryException(BaseApplicationException.ENumberError.e805, CResources.GetResourceString("CQueryForm_ErrDefinition", "CQueryForm - Error in Query Form definition: Key duplicated."));
                }
                else if (dt.Rows.Count == 0)
                {
                    throw new CWIQueryException(BaseApplicationException.ENumberError.e804, CResources.GetResourceString("CQueryForm_NotFound", "CQueryForm - Query Form not found."));
                }
            }
            return;
        }

        /// <summary>
        /// Queries owned by idUser go to StoredQueries and every other query goes to
        /// StoredQueriesForAllUsers; a repeated name keeps the first row of that name in each list.
        /// </summary>
        private void LoadRelatedObjects(int idUser)
        {
            // Get stored queries
            DataTable dtStoredQueries = m_oStoredQueryDA.GetAllStoredQueries(this.Id);
            // An empty table simply leaves both lists empty.
            if(dtStoredQueries.Rows.Count > 0)
            {
                foreach(DataRow storedQueryRow in dtStoredQueries.Rows)
                {
                    CStoredQuery oStoredQuery = new CStoredQuery(storedQueryRow);
                    //add only if it is the current user's
                    if(oStoredQuery.idUser == idUser)
                    {
                        if(!this.StoredQueries.ContainsKey(oStoredQuery.Name))
                            this.StoredQueries.Add(oStoredQuery.Name, oStoredQuery);
                    }
                    else
                    {
                        if(!this.StoredQueriesForAllUsers.ContainsKey(oStoredQuery.Name))
                            this.StoredQueriesForAllUsers.Add(oStoredQuery.Name, oStoredQuery);
                    }
                }
            }
        }

        private void SetFieldsFromDataRow(DataRow drQueryForm)
        {
            // guidQueryForm is parsed from its text form, so a null or malformed value makes the
            // Guid constructor throw.
            this.Guid = new Guid(drQueryForm["guidQueryForm"].ToString()); 
            // The direct casts require non-null name columns; the description and help text fall
            // back to empty strings when null.
            this.Name = (string) drQueryForm["qfName"];
            this.DisplayName = (string) drQueryForm["qfDisplayName"];
            this.Description = (drQueryForm["qfDescription"] != System.DBNull.Value) ? (string) drQueryForm["qfDescription"] : string.Empty;
            this.HelpText = (drQueryForm["qfHelpText"] != System.DBNull.Value) ? (string) drQueryForm["qfHelpText"] : string.Empty;
            this.idForm		= Convert.ToInt32(drQueryForm["idForm"]);
            this.idEnt = Convert.ToInt32(drQueryForm["idEnt"]);
            this.AllAppsSearch = Convert.ToBoolean(drQueryForm["qfAllAppsSearch"]);
            this.SearchAllUsers = Convert.ToBoolean(drQueryForm["qfSearchAllUsers"]);
            this.EntType = (EntityType) (Convert.ToInt32(drQueryForm["entType"]));
        }

        /// <summary>
        /// Returns sName as given when it is free; otherwise it tries _1, _2 and so on, cutting the
        /// base so the result is at most 26 chars, e.g. a 26-char name becomes its first 24 chars
        /// plus "_1".
        /// </summary>
        string getNewName(string sName)
        {
            string AddName = string.Empty;

            // Contains matches keys exactly, so a name that differs only in letter case counts as
            // free.
            if (StoredQueries.Contains(sName))
            {
                int idxName = 1;
                do
                {
                    string IdxName = "_" + idxName.ToString();

                    AddName = sName.Length + IdxName.Length > 26 
                                ? sName.Substring(0, 26 - IdxName.Length) + IdxName
                                : sName + IdxName;

                    idxName++;
                }
                while (StoredQueries.Contains(AddName));

                // This reassignment changes only the local parameter and has no effect on the
                // value returned.
                sName = AddName;
            }
            else
                AddName = sName;

            return AddName;
        }
        #endregion


    }
}

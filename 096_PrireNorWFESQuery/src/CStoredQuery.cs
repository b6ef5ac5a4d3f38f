namespace PrireNor.WFES.Query
{
    using System;
    using System.Collections;
    using System.Data;
    using PrireNor.Defs;
    using Prirenor.UtilCommon;
    using Prirenor.DA.Defs;

    using DA;

    /// <summary>
    /// Holds objects representing the metadata for a Stored Query
    /// </summary>
    public class CStoredQuery : System.IDisposable
    {
        #region Class - level variables

        /// <summary>
        /// Id of the stored query
        /// </summary>
        private int			m_idStoredQuery;
    
        /// <summary>
        /// Name of the stored query
        /// </summary>
        private string		m_sName;
    
        /// <summary>
        /// Description of the stored query
        /// </summary>
        private string		m_sDescription;

        /// <summary>
        /// Id of the query form that this stored query belongs to
        /// </summary>
        private int			m_idQueryForm;

        /// <summary>
        /// Id of the logged in user using the stored query
        /// </summary>
        private int			m_idUser;

        /// <summary>
        /// List of stored query values
        /// </summary>
        private CStoredQueryValuesList	m_lstQueryValues;

        /// <summary>
        /// Indicates whether this stored query is shared with somebody else
        /// </summary>
        private bool		m_bIsShared;

        /// <summary>
        /// List of users with which the stored query is shared
        /// </summary>
        private ArrayList	m_alUsersToShare;

        /// <summary>
        /// List of groups with which the stored query is shared
        /// </summary>
        private ArrayList	m_alGroupsToShare;
        
        /// <summary>
        /// Indicates if the stored query belongs to all users
        /// </summary>
        private bool m_bSearchAllUsers;

        /// <summary>
        /// Indicates the most commmon execution state for target processes
        /// </summary>
        private EProcessState m_processState;

        /// <summary>
        /// object querys a DataProvider for info regarding the Stored Query
        /// </summary>
        protected CStoredQueryDA		m_oStoredQueryDA;

        /// <summary>
        /// object querys a DataProvider for info regarding the Stored Query Values
        /// </summary>
        protected CStoredQueryValueDA	m_oStoredQueryValueDA;

        private bool m_bDisposed = false;

        #endregion

        #region Constructors and Destructor 

        /// <summary>
        /// Creates an empty Stored Query
        /// </summary>
        internal CStoredQuery()
        {
            // Uses -1 as the id and loads nothing from the database.
            this.InitializeMembers();
            this.m_idStoredQuery = -1;
        }

        /// <summary>
        /// Creates a stored query using the given id
        /// </summary>
        /// <param name="idStoredQuery">Id of the stored query whose metadata will be loaded</param>
        public CStoredQuery(int idStoredQuery)
        {
            this.InternalGetStoredQuery(idStoredQuery);
        }

        /// <summary>
        /// Creates the stored query object using a given datarow
        /// </summary>
        /// <param name="storedQueryRow">DataRow object containing the stored query's metadata</param>
        internal CStoredQuery(DataRow storedQueryRow)
        {
            this.InternalGetStoredQuery(storedQueryRow);
        }

        public void Dispose()
        {
            // Disposing the values releases each value's data object; the list is cleared so a
            // later enumeration finds nothing.
            if(!m_bDisposed)
            {
                m_oStoredQueryDA.Dispose();
                m_oStoredQueryValueDA.Dispose();
                foreach(CStoredQueryValue oQueryValue in m_lstQueryValues.Values)
                    oQueryValue.Dispose();
                m_lstQueryValues.Clear();
                m_bDisposed = true;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Id of the stored query
        /// </summary>
        public int Id
        {
            get { return m_idStoredQuery; }
        }

        /// <summary>
        /// Name of the stored query
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>
        /// Description of the stored query
        /// </summary>
        public string Description
        {
            get { return m_sDescription; }
            set { m_sDescription = value; }
        }

        /// <summary>
        /// Id of the query form that this stored query belongs to
        /// </summary>
        public int idForm
        {
            get { return m_idQueryForm; }
            set { m_idQueryForm = value; }
        }

        /// <summary>
        /// Id of the user creator of the the stored query
        /// </summary>
        public int idUser
        {
            get { return m_idUser; }
            set { m_idUser = value; }
        }

        /// <summary>
        /// Indicates whether this stored query is shared with somebody else
        /// </summary>
        public bool IsShared
        {
            get { return m_bIsShared; }
        }

        /// <summary>
        /// List of users with which the stored query is shared
        /// </summary>
        public ArrayList UsersToShare
        {
            get { return m_alUsersToShare; }
        }

        /// <summary>
        /// List of groups with which the stored query is shared
        /// </summary>
        public ArrayList GroupsToShare
        {
            get { return m_alGroupsToShare; }
        }

        /// <summary>
        /// Indicates if the stored query belongs to all users
        /// </summary>
        public bool SearchAllUsers
        {
            get { return m_bSearchAllUsers; }
        }

        /// <summary>
        /// Indicates the most commmon execution state for target processes
        /// </summary>
        public EProcessState ProcessState
        {
            get { return m_processState; }
        }

        /// <summary>
        /// List of stored query values
        /// </summary>
        public CStoredQueryValuesList QueryValues
        {
            get { return m_lstQueryValues; }
            set { m_lstQueryValues = value; }
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Adds a new value to this stored query
        /// </summary>
        /// <param name="idRender">Id of the field to which the stored query is applied</param>
        /// <returns>The newly created stored query value</returns>
        public CStoredQueryValue AddValue(int idRender)
        {
            // The new value row starts with a null value, rule -1, output and sort order 0 and
            // inclusion set to true.
            int iId = m_oStoredQueryValueDA.AddStoredQueryValue(this.Id, idRender, null, -1, 0, 0, true);
            // Values added here are keyed by idRender, while values loaded in LoadRelatedObjects
            // are keyed by their own id, so lookups depend on how a value entered the list.
            m_lstQueryValues.Add(idRender, new CStoredQueryValue(iId));
	
            return m_lstQueryValues[idRender];
        }

        /// <summary>
        /// Shares the stored query with a given user
        /// </summary>
        /// <param name="idUser">Id of the user with which to share the query</param>
        /// <returns>True if the user was not previously added to this list</returns>
        public bool AddUserToShare(int idUser)
        {
            // Contains boxes idUser and matches on equal ints, so a user already present is
            // neither written again nor added twice.
            if(!m_alUsersToShare.Contains(idUser))
            {
                // The database row is written before the in-memory list changes, so a failed write
                // leaves the list as it was.
                m_oStoredQueryDA.AddUserToShare(m_idStoredQuery, idUser);
                m_alUsersToShare.Add(idUser);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes a user from the list of users with which the query is shared
        /// </summary>
        /// <param name="idUser">Id of the user to remove from sharing</param>
        /// <returns>True if the user was previously added to this list</returns>
        public bool DeleteUserToShare(int idUser)
        {
            if(m_alUsersToShare.Contains(idUser))
            {
                m_oStoredQueryDA.DeleteUserToShare(m_idStoredQuery, idUser);
                m_alUsersToShare.Remove(idUser);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shares the stored query with a given group
        /// </summary>
        /// <param name="idGroup">Id of the group with which to share the query</param>
        /// <returns>True if the group was not previously added to this list</returns>
        public bool AddGroupToShare(int idGroup)
        {
            // Groups loaded from the database are held as Guids, so an int id never matches one of
            // them and is always added as new.
            if(!m_alGroupsToShare.Contains(idGroup))
            {
                m_oStoredQueryDA.AddGroupToShare(m_idStoredQuery, idGroup);
                m_alGroupsToShare.Add(idGroup);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes a group from the list of groups with which the query is shared
        /// </summary>
        /// <param name="idGroup">Id of the group to remove from sharing</param>
        /// <returns>True if the group was previously added to this list</returns>
        public bool DeleteGroupToShare(Guid idGroup)
        {
            // Matches the Guids loaded from guidUserGroup; groups added through AddGroupToShare
            // are ints and are never matched here.
            if(m_alGroupsToShare.Contains(idGroup))
            {
                m_oStoredQueryDA.DeleteGroupToShare(m_idStoredQuery, idGroup);
                m_alGroupsToShare.Remove(idGroup);
                return true;
            }
            return false;
        }

        #endregion

        #region Support methods

        private void InitializeMembers()
        {
            m_oStoredQueryDA = new CStoredQueryDA();
            m_oStoredQueryValueDA = new CStoredQueryValueDA();
            m_lstQueryValues = new CStoredQueryValuesList();
            m_alUsersToShare = new ArrayList();
            m_alGroupsToShare = new ArrayList();
        }

        /// <summary>
        /// Exactly one row must come back; none or several throw before the related values and
        /// sharing lists are loaded.
        /// </summary>
        private void InternalGetStoredQuery(int idStoredQuery)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Get the metadata from the database
            this.m_idStoredQuery = idStoredQuery;
            DataTable dt = m_oStoredQueryDA.GetStoredQuery(this.m_idStoredQuery);
            if (dt.Rows.Count == 1)
                this.SetFieldsFromDataRow(dt.Rows[0]);
            else if (dt.Rows.Count > 1)
            {
                throw new CStoredQueryException(BaseApplicationException.ENumberError.e814, CResources.GetResourceString("CStoredQuery_Duplicated", "CStoredQuery - Error in Stored Query definition: Key duplicated."));
            }
            else if (dt.Rows.Count == 0)
            {
                throw new CStoredQueryException(BaseApplicationException.ENumberError.e803, CResources.GetResourceString("CStoredQuery_NotFound", "CStoredQuery - Stored Query not found."));
            }
            // Reached only when a single row was found, since both other cases throw first.
            dt.Dispose();

            // 3. Load related objects
            this.LoadRelatedObjects();
        }

        /// <summary>
        /// Loads values keyed by value id, then user ids and group Guids; IsShared is computed once
        /// here and not updated by later share changes.
        /// </summary>
        private void LoadRelatedObjects()
        {
            //Get stored query Values.
            var dtStoredQueryValues = m_oStoredQueryValueDA.GetAllStoredQueryValues(m_idStoredQuery);

            foreach (DataRow storedQueryValue in dtStoredQueryValues.Rows)
            {
                var queryValue = new CStoredQueryValue(storedQueryValue);
                // SortedList.Add throws on a duplicate key, so two rows with the same value id
                // abort the load.
                this.m_lstQueryValues.Add(queryValue.Id, queryValue);
            }

            // Get Users
            DataTable dtQueryUser = m_oStoredQueryDA.GetAllStoredQueryUsersToShare(m_idStoredQuery);
            foreach (DataRow storedQueryUser in dtQueryUser.Rows)
            {
                this.m_alUsersToShare.Add(Convert.ToInt32(storedQueryUser["idUser"]));
            }

            // Get Groups
            DataTable dtQueryGroupUsers = this.m_oStoredQueryDA.GetAllStoredQueryGroupsToShare(this.m_idStoredQuery);
            foreach (DataRow storedQueryGroup in dtQueryGroupUsers.Rows)
            {
                this.m_alGroupsToShare.Add(new Guid(storedQueryGroup["guidUserGroup"].ToString()));
            }

            m_bIsShared = ((m_alUsersToShare.Count > 0 ) || (m_alGroupsToShare.Count > 0));
        }

        /// <summary>
        /// Skips the metadata query of the id-based path but still queries values and sharing lists
        /// for the id in the row.
        /// </summary>
        private void InternalGetStoredQuery(DataRow storedQueryRow)
        {
            // 1. Initialize members
            this.InitializeMembers();

            // 2. Assign local member variables from given DataRow
            this.m_idStoredQuery = Convert.ToInt32(storedQueryRow["idStoredQuery"]);
            this.SetFieldsFromDataRow(storedQueryRow);
            
            // 3. Load related objects
            this.LoadRelatedObjects();
        }

        private void SetFieldsFromDataRow(DataRow drValue)
        {
            this.m_sName = (string) drValue["sqName"];
            this.m_sDescription = (drValue["sqDescription"] != System.DBNull.Value) ? (string) drValue["sqDescription"] : string.Empty;
            // A null owner becomes -1, which matches no real user id in CQueryForm, so such a
            // query lands in the list shared with all users.
            this.m_idUser = drValue["idUser"] != System.DBNull.Value? Convert.ToInt32(drValue["idUser"]) : -1;
            this.m_idQueryForm	= Convert.ToInt32(drValue["idQueryForm"]);
            this.m_bSearchAllUsers = UtilCommons.NullToBool(drValue["sqSearchAllUsers"], false);
            // A null process state is read as 0 and cast to the enum.
            this.m_processState = (EProcessState) (UtilCommons.NullToInt(drValue["sqProcessState"],0));
        }
        #endregion
    }
}

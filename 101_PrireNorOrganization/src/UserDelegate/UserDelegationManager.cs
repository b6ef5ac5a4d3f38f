using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Globalization;
using PrireNor.Organization.Exceptions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace PrireNor.Organization.UserDelegate {
public class UserDelegationManager : IUserDelegationManager {

		private readonly IDataServiceFactory _databaseFactory;
		private readonly bool _delegatesByProcess;

		private readonly CGlobalCacheManager _globalCache;


		// <summary>
		// Default constructor
		// </summary>
		public UserDelegationManager() {
			// Get database services
			_databaseFactory = CDataServiceFactory.getDatabaseFactory();
			// This setting makes global and per-process delegation mutually exclusive. When it is
			// true, every delegation comes from BADELEGATE and the WFUSER delegate columns are
			// ignored. When it is false, only WFUSER is read and the per-process map stays empty.
			_delegatesByProcess = CSettingsFactory.GetBoolean("DelegatesByProcess", false);
			// Get cache manager
			_globalCache = CCacheManager.GlobalCache;
		}

		/// <summary>
		/// Returns a list of the identification of the parent delegated users
		/// </summary>
		/// <param name="idUser">User identification to validate</param>
		/// <param name="idWfClass">WfClass identification</param>
 		public List<int> GetUsersWhoDelegateToUser(int idUser, int idWfClass = 0)
		{
			// This may return shared cached data, so the sets taken from it are copied into a new
			// SortedSet and never modified in place.
			var userDelegationData = GetDelegationDataForUser(idUser);

			//Merge global and by process parent delegations
            SortedSet<int> allParentDelegatingUsers = new SortedSet<int>(userDelegationData.GlobalDelegation.ParentDelegatingUsersIds.Keys);
            // If there is one or more by process delegations defined delegates to users who delegate to that process
            if (idWfClass != 0 && userDelegationData.DelegationsByProcess.ContainsKey(idWfClass))
                allParentDelegatingUsers.UnionWith(userDelegationData.DelegationsByProcess[idWfClass].ParentDelegatingUsersIds.Keys);
            //Otherwise, delegate to all users delegating by process
            else if (_delegatesByProcess && idWfClass == 0)
            {
                // The keys are class ids, and each value holds the parents for that class only.
                foreach (var processDelegation in userDelegationData.DelegationsByProcess)
                {
                    allParentDelegatingUsers.UnionWith(processDelegation.Value.ParentDelegatingUsersIds.Keys);
                }
            }
					
            return new List<int>(allParentDelegatingUsers);
		}

        /// <summary>
        /// Returns a list of the identification of the delegate users
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="idWfClass">WfClass identification</param>
        public List<int> GetUsersDelegatedByUser(int idUser, int idWfClass = 0)
        {
            // Same data source as GetUsersWhoDelegateToUser, but it follows the delegation chain
            // downward instead of upward.
            var userDelegationData = GetDelegationDataForUser(idUser);

            //Merge global and by process parent delegations
            SortedSet<int> allDelegates = new SortedSet<int>(userDelegationData.GlobalDelegation.DelegatedUsersIds);
            // If there is one or more by process delegations defined get delegated users who delegate to that process
            if (idWfClass != 0 && userDelegationData.DelegationsByProcess.ContainsKey(idWfClass))
                allDelegates.UnionWith(userDelegationData.DelegationsByProcess[idWfClass].DelegatedUsersIds);
            // Otherwise, delegate to all users delegated by to users of the process
            else if (_delegatesByProcess && idWfClass == 0)
            {
                foreach (var processDelegation in userDelegationData.DelegationsByProcess)
                {
                    allDelegates.UnionWith(processDelegation.Value.DelegatedUsersIds);
                }
            }
                
            return new List<int>(allDelegates);
        }


        /// <summary>
        /// Returns the user delegation data from the BAUSER and BADELEGATE tables
        /// </summary>
        /// <param name="idUser">Identification of the user to get the delegate information from</param>
        public UserDelegationData GetDelegationDataForUser(int idUser)
        {
            // The cache entry is keyed by user id as a string under the "DELEGATIONDATA" region.
            // Any change to a delegation must go through ClearCache, or readers keep the old
            // graph.
            var userDelegationData = (UserDelegationData)_globalCache.GetData("DELEGATIONDATA", idUser + "");
            if (userDelegationData == null)
            {
                // Exactly one of the two parts is filled from the database. The other is an empty
                // placeholder, so callers can merge both without checking the mode.
                var globalDelegation = _delegatesByProcess ? new UserDelegation() : GetGlobalDelegation(idUser);

                var processDelegation = _delegatesByProcess ? GetDelegationsByProcess(idUser) : new Dictionary<int, UserDelegation>();

                userDelegationData = new UserDelegationData(idUser, globalDelegation, processDelegation);
                // The whole transitive graph is stored, including parents and delegates several
                // levels away. A change to any user in the chain therefore makes this entry stale.
                _globalCache.Add("DELEGATIONDATA", idUser + "", userDelegationData);
            }

            return userDelegationData;
        }

        /// <summary>
        /// This is not cached, because the result depends on the date range. The global part still
        /// ignores the dates, since WFUSER holds no validity period.
        /// </summary>
        public UserDelegationData GetDelegationDataForUserInRangeDate(int idUser, DateTime startDateDelegation,
            DateTime endDateDelegation)
        {
            var globalDelegation = _delegatesByProcess ? new UserDelegation() : GetGlobalDelegation(idUser);

            var processDelegation = _delegatesByProcess ? 
                GetDelegationsByProcess(idUser, startDateDelegation, endDateDelegation) : 
                new Dictionary<int, UserDelegation>();

            return new UserDelegationData(idUser, globalDelegation, processDelegation);
        }

        /// <summary>
        /// Returns a subquery expression for generic delegation of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        public string WorkItemsAvailableToUser(int idUser)
        {
            // There is no separator between {0} and {1}, because ListToCommaSeparatedString puts a
            // comma before every id. Example: user 5 with parents [3,9] gives "IN (5,3,9)". With
            // no parents it gives "IN (5)".
            return string.Format(
                "(SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser IN ({0}{1}))", 
                idUser, ListToCommaSeparatedString(GetUsersWhoDelegateToUser(idUser)));
        }

		/// <summary>
		/// Returns a subquery expression for delegation by process of user
		/// </summary>
		/// <param name="idUser">User identification to validate</param>
		/// <param name="idWfClass">WfClass identification</param>
		public string WorkItemsAvailableToUserByWfClassQuery(int idUser, int idWfClass) {
			// Check if there are no process delegation configured
			if (!_delegatesByProcess)
				return WorkItemsAvailableToUser(idUser);

			// Get the users who delegate to user
			var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

			// Each process contributes one subquery restricted to that class and to the user plus
			// that class's own parents. A parent in one process therefore never exposes work items
			// from another process.
			List<string> expressionsList = new List<string>();
			foreach (var userProcessDelegation in userParentsProcessDelegationIds) {
				var wfClassId = userProcessDelegation.Key;
				var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
				var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN TASK tk ON (wk.idTask = tk.idTask) JOIN WORKFLOW wf ON (tk.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfc ON (wf.idWfClass = wfc.idWfClass)" +
					string.Format(" WHERE wfc.idWfClass = {0} AND idUser IN ({1}{2}))", wfClassId, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
				expressionsList.Add(expr);
				// A separator is added after every subquery, and the trailing one is removed
				// below. With N classes the list holds 2N-1 items after the removal.
				expressionsList.Add(" UNION ");
			}

			// Without any process delegation, this returns a single-value subquery of -1 rather
			// than an empty string. This keeps the fragment syntactically valid where the caller
			// embeds it, for example after IN.
			var qry = "(SELECT -1)";
			if (expressionsList.Count > 0) {
				// The list holds at least two items at this point, so Reduce always has a
				// non-empty sequence to concatenate.
				expressionsList.RemoveAt(expressionsList.Count - 1);
				// Example: classes 4 and 7 give "((SELECT ... idWfClass = 4 ...) UNION (SELECT ...
				// idWfClass = 7 ...))".
				qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
			}

			return qry;
		}


		/// <summary>
		/// Returns a subquery expression for delegation by id task of user
		/// </summary>
		/// <param name="idUser">User identification to validate</param>
		/// <param name="idTask">idTask identification</param>
		public string WorkItemsAvailableToUserByIdTaskQuery(int idUser, int idTask)
		{
			// Check if there is no process delegation configured
			if (!_delegatesByProcess)
				return WorkItemsAvailableToUser(idUser);

			//Get de users who delegate to user
			var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

			// This follows the same construction as the class query, with an extra filter on the
			// task id.
			List<string> expressionsList = new List<string>();
			foreach (var userProcessDelegation in userParentsProcessDelegationIds)
			{
				var wfClassId = userProcessDelegation.Key;
				var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
				var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN TASK tk ON (wk.idTask = tk.idTask) JOIN WORKFLOW wf ON (tk.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfc ON (wf.idWfClass = wfc.idWfClass)" +
					string.Format(" WHERE wfc.idWfClass = {0} AND tk.IdTask = {1} AND idUser IN ({2}{3}))", wfClassId, idTask, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
				expressionsList.Add(expr);
				expressionsList.Add(" UNION ");
			}

			// Same -1 fallback and separator trimming as in the class query.
			var qry = "(SELECT -1)";
			if (expressionsList.Count > 0)
			{
				expressionsList.RemoveAt(expressionsList.Count - 1);
				qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
			}

			return qry;
		}

        /// <summary>
        /// Returns a subquery expression for delegation by task name or workflow canonical name of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="taskName">Task name identification</param>
        public string WorkItemsAvailableToUserByTaskNameQuery(int idUser, string taskName)
        {
            // Check if there is no process delegation configured
            if (!_delegatesByProcess)
                return WorkItemsAvailableToUser(idUser);

            //Get de users who delegate to user
            var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

            // The value is embedded as a quoted SQL literal, so single quotes are doubled.
            // Example: O'Neil becomes O''Neil. A null name becomes an empty literal, which matches
            // only tasks named ''.
            var escapedTaskName = (taskName ?? "").Replace("'", "''");

            List<string> expressionsList = new List<string>();
            foreach (var userProcessDelegation in userParentsProcessDelegationIds)
            {
                var wfClassId = userProcessDelegation.Key;
                var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
                // This joins VWBA_TASK instead of TASK, because the filter is on tskName.
                var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN VWBA_TASK tk ON (wk.idTask = tk.idTask) JOIN WORKFLOW wf ON (tk.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfc ON (wf.idWfClass = wfc.idWfClass)" +
                    string.Format(" WHERE wfc.idWfClass = {0} AND tk.tskName = '{1}' AND idUser IN ({2}{3}))", wfClassId, escapedTaskName, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
                expressionsList.Add(expr);
                expressionsList.Add(" UNION ");
            }

            var qry = "(SELECT -1)";
            if (expressionsList.Count > 0)
            {
                expressionsList.RemoveAt(expressionsList.Count - 1);
                qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
            }

            return qry;
        }

        /// <summary>
        /// Returns a subquery expression for delegation by idCase of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="idCase">idTask identification</param>
        public string WorkItemsAvailableToUserByCaseIdQuery(int idUser, int idCase)
        {
            // Check if there is no process delegation configured
            if (!_delegatesByProcess)
                return WorkItemsAvailableToUser(idUser);

            //Get de users who delegate to user
            var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

            // The case queries join through WFCASE, not TASK, to reach the workflow class.
            List<string> expressionsList = new List<string>();
            foreach (var userProcessDelegation in userParentsProcessDelegationIds)
            {
                var wfClassId = userProcessDelegation.Key;
                var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
                var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN WFCASE wfc ON (wk.idCase = wfc.idCase) JOIN WORKFLOW wf ON (wfc.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfcl ON (wf.idWfClass = wfcl.idWfClass)" +
                    string.Format(" WHERE wfcl.idWfClass = {0} AND wfc.idCase = {1} AND idUser IN ({2}{3}))", wfClassId, idCase, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
                expressionsList.Add(expr);
                expressionsList.Add(" UNION ");
            }

            var qry = "(SELECT -1)";
            if (expressionsList.Count > 0)
            {
                expressionsList.RemoveAt(expressionsList.Count - 1);
                qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
            }

            return qry;
        }

        /// <summary>
        /// Returns a subquery expression for delegation by caseGUId of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="caseGuid">CaseGUID identification</param>
        public string WorkItemsAvailableToUserByCaseGuidQuery(int idUser, Guid caseGuid)
        {
            // Check if there is no process delegation configured
            if (!_delegatesByProcess)
                return WorkItemsAvailableToUser(idUser);

            //Get de users who delegate to user
            var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

            List<string> expressionsList = new List<string>();
            foreach (var userProcessDelegation in userParentsProcessDelegationIds)
            {
                var wfClassId = userProcessDelegation.Key;
                var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
                var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN WFCASE wfc ON (wk.idCase = wfc.idCase) JOIN WORKFLOW wf ON (wfc.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfcl ON (wf.idWfClass = wfcl.idWfClass)" +
                    string.Format(" WHERE wfcl.idWfClass = {0} AND wfc.CaseGUID = '{1}' AND idUser IN ({2}{3}))", wfClassId, caseGuid, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
                expressionsList.Add(expr);
                expressionsList.Add(" UNION ");
            }

            var qry = "(SELECT -1)";
            if (expressionsList.Count > 0)
            {
                expressionsList.RemoveAt(expressionsList.Count - 1);
                qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
            }

            return qry;
        }

        /// <summary>
        /// Returns a subquery expression for delegation by radNumber of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="radNumber">RadNumber identification</param>
        public string WorkItemsAvailableToUserByCaseRadNumberQuery(int idUser, string radNumber)
        {
            // Check if there is no process delegation configured
            if (!_delegatesByProcess)
                return WorkItemsAvailableToUser(idUser);

            //Get de users who delegate to user
            var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

            // The value is quoted the same way as the task name, and null becomes an empty
            // literal.
            var escapedRadNumber = (radNumber ?? "").Replace("'", "''");

            List<string> expressionsList = new List<string>();
            foreach (var userProcessDelegation in userParentsProcessDelegationIds)
            {
                var wfClassId = userProcessDelegation.Key;
                var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
                var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN WFCASE wfc ON (wk.idCase = wfc.idCase) JOIN WORKFLOW wf ON (wfc.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfcl ON (wf.idWfClass = wfcl.idWfClass)" +
                    string.Format(" WHERE wfcl.idWfClass = {0} AND wfc.radNumber = '{1}' AND idUser IN ({2}{3}))", wfClassId, escapedRadNumber, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
                expressionsList.Add(expr);
                expressionsList.Add(" UNION ");
            }

            var qry = "(SELECT -1)";
            if (expressionsList.Count > 0)
            {
                expressionsList.RemoveAt(expressionsList.Count - 1);
                qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
            }

            return qry;
        }

        /// <summary>
        /// Returns a subquery expression for delegation by IdWorkflow of user
        /// </summary>
        /// <param name="idUser">User identification to validate</param>
        /// <param name="idWorkflow">Workflow identification</param>
        public string WorkItemsAvailableToUserByIdWorkflow(int idUser, int idWorkflow)
        {
            // Check if there is no process delegation configured
            if (!_delegatesByProcess)
                return WorkItemsAvailableToUser(idUser);

            //Get de users who delegate to user
            var userParentsProcessDelegationIds = GetDelegationDataForUser(idUser).DelegationsByProcess;

            // This is the same construction as the task-based queries, with an added workflow id
            // filter.
            List<string> expressionsList = new List<string>();
            foreach (var userProcessDelegation in userParentsProcessDelegationIds)
            {
                var wfClassId = userProcessDelegation.Key;
                var userProcessDelegationParentsIds = new List<int>(userProcessDelegation.Value.ParentDelegatingUsersIds.Keys);
                var expr = "(SELECT cas.idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE cas JOIN WORKITEM wk ON (cas.idWorkItem = wk.idWorkItem) JOIN TASK tk ON (wk.idTask = tk.idTask) JOIN WORKFLOW wf ON (tk.idWorkflow = wf.idWorkflow) JOIN WFCLASS wfc ON (wf.idWfClass = wfc.idWfClass)" +
                    string.Format(" WHERE wfc.idWfClass = {0} AND wf.idWorkflow = {1} AND idUser IN ({2}{3}))", wfClassId, idWorkflow, idUser, ListToCommaSeparatedString(userProcessDelegationParentsIds));
                expressionsList.Add(expr);
                expressionsList.Add(" UNION ");
            }

            var qry = "(SELECT -1)";
            if (expressionsList.Count > 0)
            {
                expressionsList.RemoveAt(expressionsList.Count - 1);
                qry = "(" + expressionsList.Reduce((a, b) => a + b) + ")";
            }

            return qry;
        }

        /// <summary>
        /// Creates a comma separated string with the list of userIds
        /// ex: ",3,6,9"
        /// </summary>
        /// <param name="userIds">List of user ids</param>
        public string ListToCommaSeparatedString(List<int> userIds) {
			// Every element is prefixed with a comma, and there is no trailing comma. Example:
			// [3,6,9] gives ",3,6,9", and an empty list gives "". Callers must put at least one id
			// before this string in an IN list.
			return userIds.Fold("", (s, i) => s + ',' + i);
		}

		/// <summary>
		/// Call this after any delegation change. oldDelegates should list users who were delegates
		/// before the change, because the stored graph may no longer reach them.
		/// </summary>
		public void ClearCache(int idUser, List<int> oldDelegates = null) {
            oldDelegates = oldDelegates ?? new List<int>();

			//Clear cache for delegated users
			var delegatedUsers = GetUsersDelegatedByUser(idUser);
			foreach (var delegatedUser in delegatedUsers) {
				_globalCache.Remove("DELEGATIONDATA", delegatedUser + "");
			}

			//Clear cache for parent users
			var parentUsers = GetUsersWhoDelegateToUser(idUser);
			// Parents cache the full downward chain, so each of them must be rebuilt as well.
			foreach (var parentUser in parentUsers) {
				_globalCache.Remove("DELEGATIONDATA", parentUser + "");
			}

            //Clear cache for oldDelegates
            foreach (var oldDelegate in oldDelegates)
            {
                _globalCache.Remove("DELEGATIONDATA", oldDelegate + "");
            }

            //Clear cache for the user
            _globalCache.Remove("DELEGATIONDATA", idUser + "");
		}

		#region Global Delegates
		/// <summary>
		/// Returns the global delegations
		/// </summary>
		/// <param name="idUser">User identification to validate</param>
		private UserDelegation GetGlobalDelegation(int idUser) {
			//Recursive function to check delegations and stop at loop situation
			var parentDelegatingUserIds = new SortedDictionary<int, int>();
			// Keys are the delegating users and values are the users they delegate to. The upward
			// walk stops at already-seen users instead of failing.
			GetParentGlobalDelegatingUsers(idUser, parentDelegatingUserIds);

			var delegatesIds = new SortedSet<int>();
			// The starting user is passed twice so the walk can detect a chain that returns to
			// where it began.
			GetGlobalDelegates(idUser, idUser, delegatesIds);

			// Class id 0 and a null date range mark this as the global delegation. Onward
			// delegation is always allowed here, so chains of any length are followed.
			return new UserDelegation(0, parentDelegatingUserIds, delegatesIds, null, null, true);
		}

		/// <summary>
		/// Gets the delegates of a user recursively
		/// </summary>
		private void GetGlobalDelegates(int iUserId, int ifirstUserId, SortedSet<int> delegates) {
			// Each recursion level opens its own data provider, so a chain of N users costs N
			// queries.
			using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				// Query the database (dataset USERS)
				var oQuery = new StringBuilder("select WFUSER.idUser, WFUSER.idDelegate, WFUSER.DelegateEnabled, WFUSER.fullName  ");
				oQuery.Append(" from WFUSER  ");
				oQuery.Append(" where WFUSER.idUser  = @iUserId ");

				database.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

				var result = database.RunQuery(oQuery.ToString(), "USER");
				var dsUsers = result.Tables["USER"];

				foreach (DataRow oRow in dsUsers.Rows) {
					// A null DelegateEnabled counts as disabled, so such a row adds no delegate.
					if (UtilCommons.NullToBool(oRow["DelegateEnabled"], false)) {
						// A null idDelegate on an enabled row becomes 0, and user 0 is then added
						// as a delegate.
						var delegateId = UtilCommons.NullToInt(oRow["idDelegate"], 0);

						//Protection to avoid loop situations
						if (delegateId == ifirstUserId) {
							throw new UserDelegationException(CResources.GetResourceString("CUserMgrDA_Loop", "There's an infinite loop delegate situation for user ") + " '" + oRow["fullName"] + "'.");
						}

						// Each WFUSER row has a single delegate, so seeing a user again means
						// there is a cycle that does not pass through the starting user. This is
						// also treated as an error.
						if (!delegates.Contains(delegateId)) {
							delegates.Add(delegateId);
							GetGlobalDelegates(delegateId, ifirstUserId, delegates);
						} else {
							throw new UserDelegationException(CResources.GetResourceString("CUserMgrDA_Loop", "There's an infinite loop delegate situation for user ") + " '" + oRow["fullName"] + "'.");
						}
					}
				}
			}
		}

		#endregion


		#region Parent Delegating Users

		private void GetParentGlobalDelegatingUsers(int iUserId, SortedDictionary<int, int> parentDelegatingUsers) {
			using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				// Query the database (dataset USERS)
				StringBuilder oQuery = new StringBuilder("SELECT WFUSER.idUser, WFUSER.idDelegate ");
				oQuery.Append(" FROM WFUSER ");
				// Only enabled rows count. A user whose delegation is switched off does not appear
				// as a parent, and neither do the users above them.
				oQuery.Append(" WHERE WFUSER.idDelegate = @idUser ")
					.Append(" AND WFUSER.DelegateEnabled = 1 "); // Protection in case delegates is disabled   

				database.AddParameter("@idUser", EDataType.Int, 4, iUserId);


				var result = database.RunQuery(oQuery.ToString(), "USER");
				var dsUsers = result.Tables["USER"];

				foreach (DataRow oRow in dsUsers.Rows) {
					var delegatingUserId = Convert.ToInt32(oRow["idUser"]);
					// The visited check silently ends cycles in the upward walk. This differs from
					// the downward walk, which throws.
					if (!parentDelegatingUsers.ContainsKey(delegatingUserId)) {
						var delegateId = Convert.ToInt32(oRow["idDelegate"]);
						parentDelegatingUsers.Add(delegatingUserId, delegateId);
						GetParentGlobalDelegatingUsers(delegatingUserId, parentDelegatingUsers);
					}
				}
			}
		}

		#endregion

		#region Process Delegates

		/// <summary>
		/// Without dates, only delegations active at DateTime.Now are read. With dates, a row
		/// qualifies when its period overlaps the requested range.
		/// </summary>
		private Dictionary<int, UserDelegation> GetDelegationsByProcess(int idUser, DateTime? startDateDelegation = null, DateTime? endDateDelegation = null) {
			var userDelegates = new Dictionary<int, UserDelegation>();

			using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				// The WHERE clause ends with AND. One of the date branches below always completes
				// it.
				var oQuery = new StringBuilder("SELECT idUser, idDelegateUser, idWfClass, enableSubDelegate, startDate, endDate FROM BADELEGATE WHERE idUser = @idUser AND ");
				database.AddParameter("@idUser", EDataType.Int, 4, idUser);

				if (!startDateDelegation.HasValue)
				{
					// BETWEEN includes both ends, so a delegation is still active at exactly its
					// endDate.
					oQuery.Append(" @dateNow BETWEEN startDate AND endDate");
					database.AddParameter("@dateNow", EDataType.DateTime, 8, DateTime.Now);
				}
				else
				{
					// A stored period matches when it overlaps any part of the requested range.
					oQuery.Append(" (startDate <= @endDateDelegation " +
					              "AND endDate >= @startDateDelegation) ");
					database.AddParameter("@startDateDelegation", EDataType.DateTime, 8, startDateDelegation);
					database.AddParameter("@endDateDelegation", EDataType.DateTime, 8, endDateDelegation);
				}

                //User to Delegates Ids
                var result = database.RunQuery(oQuery.ToString(), "DELEGATES");
				var dsDelegate = result.Tables["DELEGATES"];

				foreach (DataRow delegateRow in dsDelegate.Rows)
				{
					var wfClassId = UtilCommons.NullToInt(delegateRow["idWfClass"], 0);
					var idDelegateUser = UtilCommons.NullToInt(delegateRow["idDelegateUser"], 0);
					var enableSubDelegate = UtilCommons.NullToBool(delegateRow["enableSubDelegate"], false);
					var startDate = Convert.ToDateTime(delegateRow["startDate"]);
					var endDate = Convert.ToDateTime(delegateRow["endDate"]);

					// The direct delegate is always included. Further delegates are added only
					// when this row allows onward delegation.
					var delegates = new SortedSet<int> { idDelegateUser };
					if (enableSubDelegate)
						GetProcessDelegates(idDelegateUser, wfClassId, delegates, startDateDelegation, endDateDelegation);
					if (userDelegates.ContainsKey(wfClassId))
						delegates.UnionWith(userDelegates[wfClassId].DelegatedUsersIds);

					//Child or parent delegation
					var userDelegation = new UserDelegation(wfClassId, new SortedDictionary<int, int>(), delegates,
						startDate, endDate, enableSubDelegate);

					// Two matching rows for the same class, for example two overlapping periods
					// for one process, share one entry that holds the delegates of both.
					userDelegates[wfClassId] = userDelegation;
				}

				//Delegates to User Ids
				oQuery = new StringBuilder("SELECT idUser, idDelegateUser, idWfClass, enableSubDelegate, startDate, endDate, idBaDelegate FROM BADELEGATE WHERE idDelegateUser = @idUser AND ");
				database.AddParameter("@idUser", EDataType.Int, 4, idUser);

				if (!startDateDelegation.HasValue)
				{
					oQuery.Append(" @dateNow BETWEEN startDate AND endDate");
					database.AddParameter("@dateNow", EDataType.DateTime, 8, DateTime.Now);
				}
				else
				{
					oQuery.Append(" (startDate <= @endDateDelegation " +
					              "AND endDate >= @startDateDelegation)");
					database.AddParameter("@startDateDelegation", EDataType.DateTime, 8, startDateDelegation);
					database.AddParameter("@endDateDelegation", EDataType.DateTime, 8, endDateDelegation);
				}

				result = database.RunQuery(oQuery.ToString(), "DELEGATES");
				dsDelegate = result.Tables["DELEGATES"];
				foreach (DataRow delegateRow in dsDelegate.Rows) {
					var wfClassId = UtilCommons.NullToInt(delegateRow["idWfClass"], 0);
					var idBaDelegate = UtilCommons.NullToInt(delegateRow["idBaDelegate"], 0);
                    var delegateIdUser = UtilCommons.NullToInt(delegateRow["idUser"], 0);
					var enableSubDelegate = UtilCommons.NullToBool(delegateRow["enableSubDelegate"], false);
					var startDate = Convert.ToDateTime(delegateRow["startDate"]);
					var endDate = Convert.ToDateTime(delegateRow["endDate"]);

					// If the user both delegates and receives delegation in this class, the
					// parents are merged into the existing entry, and that entry's dates and flag
					// are kept.
					if (userDelegates.ContainsKey(wfClassId)) {
						var userDelegation = userDelegates[wfClassId];
						CalculateParentDelegateUsers(idUser, startDateDelegation, endDateDelegation, wfClassId, delegateIdUser,
							userDelegation);
					}
					else {
						// gets the ID wfClass of all sub workflows related to this delegation
						var subWfClassIds = GetIdWfClassSubWorkFlow(idBaDelegate);

						// delegation from this wfClass
						var userDelegation = new UserDelegation(wfClassId, new SortedDictionary<int, int>(),
							new SortedSet<int>(), startDate, endDate, enableSubDelegate);
						userDelegates.Add(wfClassId, userDelegation);
						CalculateParentDelegateUsers(idUser, startDateDelegation, endDateDelegation, wfClassId, delegateIdUser, userDelegation);

						// Each sub-workflow class gets its own UserDelegation object, which copies
						// this row's dates and flag.
						foreach (var subWfClassId in subWfClassIds) {
							// if wfClass does not exist yet registered as key, then check if is registered the delegation for the subworkflow on which it belongs
							if (userDelegates.ContainsKey(subWfClassId)) continue;

							userDelegation = new UserDelegation(subWfClassId, new SortedDictionary<int, int>(), new SortedSet<int>(),
								startDate, endDate, enableSubDelegate);
							userDelegates.Add(subWfClassId, userDelegation);
							CalculateParentDelegateUsers(idUser, startDateDelegation, endDateDelegation, subWfClassId,
								delegateIdUser, userDelegation);
						}
					}
				}
			}

			return userDelegates;
		}

		private void CalculateParentDelegateUsers(int idUser, DateTime? startDateDelegation, DateTime? endDateDelegation,
			int idWfClass, int parentDelegatingUser,
			UserDelegation userDelegation) {
			// add the user of the parent delegation
			if (!userDelegation.ParentDelegatingUsersIds.ContainsKey(parentDelegatingUser))
				userDelegation.ParentDelegatingUsersIds.Add(parentDelegatingUser, idUser);
			// false is passed, so the upward walk does not require enableSubDelegate on the rows
			// above. Every active delegation into the parent counts.
			GetParentDelegatingUsersForProcess(parentDelegatingUser, idWfClass, userDelegation.ParentDelegatingUsersIds,
				false, startDateDelegation, endDateDelegation);
		}

		private List<int> GetIdWfClassSubWorkFlow(int idBaDelegate) {
			var idWfClass = new List<int>();
				using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				var oQuery = new StringBuilder(" SELECT SUBWORKFLOW.idWfClass " +
				                               " FROM WFCLASS C INNER JOIN WORKFLOW W ON W.idWFClass = C.idWfClass " +
				                               " INNER JOIN TASK T ON T.idWorkflow = W.idWorkflow " +
				                               " INNER JOIN WORKFLOW SUBWORKFLOW ON SUBWORKFLOW.idWorkflow = T.idSubWorkflow  " +
				                               " INNER JOIN BADELEGATE B  ON C.idWfClass =  B.idWfClass   " +
				                               " WHERE T.idTaskType IN (7,14,10) AND B.idBaDelegate = @idBaDelegate " +
				                               " GROUP BY SUBWORKFLOW.idWFClass ");

				database.AddParameter("@idBaDelegate", EDataType.Int, 4, idBaDelegate);

				var result = database.RunQuery(oQuery.ToString(), "DELEGATES");
				var dsDelegate = result.Tables["DELEGATES"];

				foreach (DataRow oRow in dsDelegate.Rows) {
					var wfClassId = UtilCommons.NullToInt(oRow["idWfClass"], 0);
					idWfClass.Add(wfClassId);
				}
			}
			return idWfClass;
		}

		private void GetParentDelegatingUsersForProcess(int idUser, int idWFClass,
			SortedDictionary<int, int> parentDelegatingUserIds, bool breakOnNoSubDelegation,
			DateTime? startDateDelegation = null,
			DateTime? endDateDelegation = null) {
			using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				var oQuery = new StringBuilder("SELECT idUser, idDelegateUser, idWfClass, enableSubDelegate FROM BADELEGATE WHERE idDelegateUser = @idUser AND idWfClass = @idWFClass AND");
				database.AddParameter("@idUser", EDataType.Int, 4, idUser);
				database.AddParameter("@idWFClass", EDataType.Int, 4, idWFClass);

				if (!startDateDelegation.HasValue)
				{
					oQuery.Append(" @dateNow BETWEEN startDate AND endDate");
					database.AddParameter("@dateNow", EDataType.DateTime, 8, DateTime.Now);
				}
				else {
					oQuery.Append(" (startDate <= @endDateDelegation " +
					              "AND endDate >= @startDateDelegation) ");
					database.AddParameter("@startDateDelegation", EDataType.DateTime, 8, startDateDelegation);
					database.AddParameter("@endDateDelegation", EDataType.DateTime, 8, endDateDelegation);
				}

				// This clause is added after the date clause, so the generated SQL stays
				// well-formed in both branches.
				if (breakOnNoSubDelegation)
					oQuery.Append(" AND enableSubDelegate = 1");

				var result = database.RunQuery(oQuery.ToString(), "DELEGATES");
				var dsDelegate = result.Tables["DELEGATES"];

				foreach (DataRow oRow in dsDelegate.Rows) {
					var userId = UtilCommons.NullToInt(oRow["idUser"], 0);
					// The value records whom each parent delegates to in this class. The visited
					// check ends cycles without an error.
					if (!parentDelegatingUserIds.ContainsKey(userId)) {
						parentDelegatingUserIds.Add(userId, idUser);
						GetParentDelegatingUsersForProcess(userId, idWFClass, parentDelegatingUserIds, false,
							startDateDelegation, endDateDelegation);
					}
				}
			}
		}

		/// <summary>
		/// This walks down one class only. userDelegates doubles as the visited set, so a repeated
		/// delegate stops the recursion instead of throwing.
		/// </summary>
		private void GetProcessDelegates(int idUser, int idWFClass, SortedSet<int> userDelegates, DateTime? startDateDelegation = null, DateTime? endDateDelegation = null)
		{
            using (IDataProvider database = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration)) {
				var oQuery = new StringBuilder("SELECT idUser, idDelegateUser, idWfClass, enableSubDelegate FROM BADELEGATE WHERE idUser = @idUser AND idWfClass = @idWFClass AND ");
				database.AddParameter("@idUser", EDataType.Int, 4, idUser);
				database.AddParameter("@idWFClass", EDataType.Int, 4, idWFClass);

				if (!startDateDelegation.HasValue)
				{
					oQuery.Append(" @dateNow BETWEEN startDate AND endDate");
					database.AddParameter("@dateNow", EDataType.DateTime, 8, DateTime.Now);
				}
				else
				{
					oQuery.Append(" (startDate <= @endDateDelegation " +
					              "AND endDate >= @startDateDelegation) ");
					database.AddParameter("@startDateDelegation", EDataType.DateTime, 8, startDateDelegation);
					database.AddParameter("@endDateDelegation", EDataType.DateTime, 8, endDateDelegation);
				}

				var result = database.RunQuery(oQuery.ToString(), "DELEGATES");
				var dsDelegate = result.Tables["DELEGATES"];

				foreach (DataRow oRow in dsDelegate.Rows) {
					var delegateId = UtilCommons.NullToInt(oRow["idDelegateUser"], 0);
					var enableSubDelegate = UtilCommons.NullToBool(oRow["enableSubDelegate"], false);

					if (!userDelegates.Contains(delegateId)) {
						userDelegates.Add(delegateId);

						if (enableSubDelegate) {
							// The recursive call passes the same dates, so every level is
							// filtered by the requested range or by the current date alike.
							GetProcessDelegates(delegateId, idWFClass, userDelegates, startDateDelegation, endDateDelegation);
						}
					}
				}
			}
		}

        #region Validation

		/// <summary>
		/// The method rejects three cases: delegating to oneself, delegating to any user who
		/// already delegates to idUser (directly or through a chain), and delegating to a user
		/// whose own chain already reaches idUser. Each of these would close a loop.
		/// </summary>
		public void ValidateNewUserDelegate(int idUser, string userFullName, int idDelegate)
		{
			// This uses cached data, so it must be called before the new delegation is saved and
			// before ClearCache.
			var parentUsers = GetUsersWhoDelegateToUser(idUser);
			if (idUser == idDelegate || parentUsers.Contains(idDelegate))
			{
				// previene delegados que se loopean
				throw new CValidationException(BaseApplicationException.ENumberError.NumberError_UserMgrDelegateLoop,
					CResources.GetResourceString("CUserMgrDA_Loop", "There's an infinite loop delegate situation for user ") + " '" +
					userFullName +
					"'.",false);
			}

            var delegatedUsers = GetUsersDelegatedByUser(idDelegate);
            if (delegatedUsers.Contains(idUser))
            {
                // previene delegaciones que se loopean
                throw new CValidationException(BaseApplicationException.ENumberError.NumberError_UserMgrDelegateLoop,
                    CResources.GetResourceString("CUserMgrDA_Loop", "There's an infinite loop delegate situation for user ") + " '" +
                    userFullName +
                    "'.", false);
            }
		}
        #endregion

        #endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.WFES;
using PrireNor.WFES.BusinessLogic;
using PrireNor.WFES.DA;


namespace PrireNor.WFES
{
    /// <summary>
    /// Registered per lifetime scope, so one instance and its data access object are shared within
    /// a scope, including after methods dispose that object.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class CaseAccessServices : ICaseAccessServices
    {
        private IBLAuthorization _blAuthorization;
        private ICaseAccessDA _caseAccessDA;
        private IBLWFES _bLWFES;
        /// <summary>
        /// Column names read from the case context table; renaming a column in the query breaks
        /// these lookups.
        /// </summary>
        private const string _guidApplication = "GuidApplication";
        private const string _idCaseAccess = "IdCaseAccess";

        /// <summary>
        /// Class constructor 
        /// </summary>
        public CaseAccessServices(IBLAuthorization bLAuthorization, ICaseAccessDA caseAccessDA, IBLWFES bLWFES)
        {
            this._blAuthorization = bLAuthorization;
            this._caseAccessDA = caseAccessDA;
            this._bLWFES = bLWFES;
        }

        /// <summary>
        /// Grant the access to a workflow case
        /// </summary>
        /// <param name="idCaseAccess">Case access identifier</param>
        /// <param name="idUser">The user identifier</param>
        public void GrantCaseAccess(int idCaseAccess, int idUser)
        {
            // The data access object is disposed after this single call, so a later call in the
            // same scope reuses a disposed object.
            _caseAccessDA.GrantCaseAccess(idCaseAccess, idUser);
            _caseAccessDA.Dispose();
        }

        /// <summary>
        /// Grant the access to a workflow case
        /// </summary>
        /// <param name="idCaseAccess">Case access identifier</param>
        /// <param name="userNameAndDomain">The user name and domain</param>
        public void GrantCaseAccess(int idCaseAccess, string userNameAndDomain)
        {

            int tmpIdUser = 0;

            // Gets the Identifier user
            tmpIdUser = GetIdUser(userNameAndDomain);
            // Call to BusinessLogic method
            GrantCaseAccess(idCaseAccess, tmpIdUser);
        }

        /// <summary>
        /// Grant the access to a workflow case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idUser">The user identifier</param>
        public void GrantCaseAccessByIdCase(int idCase, int idUser)
        {
            int? tmpIdCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);
            // When the case has no access record nothing is granted and no error is raised.
            if (tmpIdCaseAccess.HasValue && tmpIdCaseAccess != null)
            {
                _caseAccessDA.GrantCaseAccess(tmpIdCaseAccess.Value, idUser);
            }
        }

        /// <summary>
        /// Grant the access to a workflow case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="users">List of User identifier</param>
        public void GrantCaseAccessByIdCase(int idCase, List<int> users)
        {
            int? tmpIdCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);

            if (tmpIdCaseAccess.HasValue)
            {
                // Only users not already granted are kept, then filtered through the database, so
                // duplicates and unknown ids are dropped before the grant.
                var newUsers = GetNewUsers(tmpIdCaseAccess.Value, users);
                _caseAccessDA.GrantCaseAccess(tmpIdCaseAccess.Value, ValidateUsers(newUsers));
            }
        }

        /// <summary>
        /// Gets the case context.
        /// </summary>
        /// <param name="radNumber">The RAD number.</param>
        /// <returns>Data table with the case context</returns>
        public DataTable GetCaseContextByRadnumber(string radNumber)
        {
            return _caseAccessDA.GetCaseContextByRadNumber(radNumber);
        }

        /// <summary>
        /// Gets the case context.
        /// </summary>
        /// <param name="idCase">The case id</param>
        /// <returns>Data table with the case context</returns>
        public DataTable GetCaseContextByIdCase(int idCase)
        {
            // The key depends only on the case id, e.g. case 42 gives "case_42", shared across all
            // users in the application cache section.
            string key = string.Format("case_{0}", idCase);
            // Expiration in minutes; a value of 0 makes the entry expire at once, so each call
            // reads the database again.
            int cachedCasesExpiration = _bLWFES.GetCasesCacheExpiration();

            DataTable result = CCacheManager.GlobalCache.GetData(CCacheSections.Application, key) as DataTable;

            // A missing entry is loaded and cached; a null result from the data access is also
            // cached, which leaves the next lookup missing again.
            if (result == null)
            {
                result = this._caseAccessDA.GetCaseContextByIdCase(idCase);
                CCacheManager.GlobalCache.Add(
                    CCacheSections.Application, key, result,
                    DateTime.Now.AddMinutes(cachedCasesExpiration),
                    CacheItemPriority.Normal);
            }

            return result;
        }

        /// <summary>
        /// Revokes the access to a workflow case
        /// </summary>
        /// <param name="idCaseAccess">Case access identifier</param>
        /// <param name="idUser">The user identifier</param>
        public void RevokeCaseAccess(int idCaseAccess, int idUser)
        {
            _caseAccessDA.RevokeCaseAccess(idCaseAccess, idUser);
        }

        /// <summary>
        /// Revokes the access to a workflow case
        /// </summary>
        /// <param name="idCaseAccess">Case access identifier</param>
        /// <param name="userNameAndDomain">The user name and domain</param>
        public void RevokeCaseAccess(int idCaseAccess, string userNameAndDomain)
        {
            int tmpIdUser = GetIdUser(userNameAndDomain);

            // Call to BusinessLogic method
            RevokeCaseAccess(idCaseAccess, tmpIdUser);
        }

        /// <summary>
        /// Revokes the access to a workflow case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idUser">The user identifier</param>
        public void RevokeCaseAccessByIdCase(int idCase, int idUser)
        {
            int? tmpIdCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);
            if (tmpIdCaseAccess.HasValue && tmpIdCaseAccess != null)
            {
                _caseAccessDA.RevokeCaseAccess(tmpIdCaseAccess.Value, idUser);
            }
        }

        /// <summary>
        /// Revokes the access to a workflow case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="usersList">List of Users identifier, processed in groups of at most 1000</param>
        public void RevokeCaseAccessByIdCase(int idCase, List<int> usersList)
        {
            // Groups of at most 1000, e.g. 2500 users make three calls of 1000, 1000 and 500; an
            // empty list makes no call.
            foreach (List<int> users in Split(usersList, 1000))
            {
                // Unlike the single user overload, the case id itself is passed here, not the case
                // access id.
                _caseAccessDA.RevokeCaseAccess(idCase, users);
            }

            _caseAccessDA.Dispose();
        }

        /// <summary>
        /// Gets the Id of CaseAccess for the specified case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        public int? GetIdCaseAccess(int idCase)
        {
            var idCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);
            _caseAccessDA.Dispose();
            return idCaseAccess;
        }

        /// <summary>
        /// Indicates if the user has access to the case
        /// </summary>
        /// <param name="idCaseAccess">Case access identifier for validate</param>
        /// <param name="idUser">The user identifier for validate</param>
        public bool IsAccessGranted(int? idCaseAccess, int idUser)
        {
            var canAccess= _caseAccessDA.IsAccessGranted(idCaseAccess, idUser);
            _caseAccessDA.Dispose();
            return canAccess;
        }



        /// <summary>
        /// Indicates if the user has access to the case
        /// </summary>
        /// <param name="guid">Guid of the case for validate</param>
        /// <param name="idUser">The user identifier for validate</param>
        public bool IsAccessGranted(Guid guid, int idUser)
        {
            var canAccess = _caseAccessDA.IsAccessGranted(guid, idUser);
            _caseAccessDA.Dispose();
            return canAccess;
        }

        /// <summary>
        /// Indicates if the user has access to the case
        /// </summary>
        /// <param name="idCase">The case identifier</param>
        /// <param name="credential">The credentials</param>
        /// <returns>Boolean is the user has access</returns>
        public bool IsAccessGranted(int? idCase, ICredential credential)
        {
            // A missing case or case id 0 is always denied before any lookup.
            if (!idCase.HasValue || idCase == 0)
            {
                return false;
            }

            // Read once for the exception and application checks; the security check reads it
            // again, served from the cache.
            var caseContext = this.GetCaseContextByIdCase((int)idCase);

            //Validate process security
            if (!ValidateAccessByProcessSecurity(credential, (int)idCase))
            {
                return false;
            }

            //Validate if the case comes from an adhoc process or a plan
            if (HasAccessByExceptions(caseContext))
            {
                return true;
            }

            //Validate if the case is with authentication or without authentication
            if (!HasAccesByApplication(credential, caseContext))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates if it is an application without authentication
        /// </summary>
        /// <param name="credential">The credentials</param>
        /// <param name="caseContext">The case context</param>
        /// <returns>Boolean is the user has access</returns>
        public bool HasAccesByApplication(ICredential credential, DataTable caseContext)
        {
            // An empty or missing context grants access by default; only the first row is read.
            if (!(caseContext == null || caseContext.Rows.Count <= 0))
            {
                return _blAuthorization.HasAccessToApplication(credential, Prirenor.UtilCommon.UtilCommons.NullToGuid(caseContext.Rows[0][_guidApplication]));
            }

            return true;
        }

        /// <summary>
        /// Validates by the process security of the case
        /// </summary>
        /// <param name="credential">The credentials</param>
        /// <param name="idCase">The case identifier</param>
        /// <returns>Boolean is the user has access</returns>
        private bool ValidateAccessByProcessSecurity(ICredential credential, int idCase)
        {
            // Starts true, so a type with an empty case access id grants access without a lookup.
            bool hasAccess = true;

            DataTable caseContext = this.GetCaseContextByIdCase(idCase);

            if (caseContext != null && caseContext.Rows.Count > 0)
            {
                // If it comes from an adhoc process or a plan
                if (HasAccessByExceptions(caseContext))
                {
                    return true;
                }

                // if there is and idAccessType
                int idAccessType;
                // A missing or non numeric access type denies access.
                if (int.TryParse(caseContext.Rows[0]["idAccessTypeWorkflow"].ToString(), out idAccessType))
                {
                    ECaseAccessType accessType = (ECaseAccessType)idAccessType;
                    string idCaseAccess = caseContext.Rows[0][_idCaseAccess].ToString();

                    // If it is an SubProcess  
                    if ((accessType == ECaseAccessType.SharedWithParent) && (idCaseAccess != null && idCaseAccess != string.Empty))
                    {
                        int idCaseParent;
                        if (int.TryParse(caseContext.Rows[0]["idParentCase"].ToString(), out idCaseParent))
                        {
                            hasAccess = ValidateAccessByProcessSecurity(credential, idCaseParent);
                        }
                    }

                    // if it is an Individual
                    else if (accessType == ECaseAccessType.CaseAccess && (idCaseAccess != null && idCaseAccess != string.Empty))
                    {
                        // Individual and instantiable cases run the same grant check against the
                        // case access id of the row.
                        hasAccess = _caseAccessDA.IsAccessGranted(Prirenor.UtilCommon.UtilCommons.NullToInt(caseContext.Rows[0][_idCaseAccess], 0), credential.UserId);
                    }

                    // if it is a instantiable process
                    else if (idCaseAccess != null && idCaseAccess != string.Empty)
                    {
                        hasAccess = _caseAccessDA.IsAccessGranted(Prirenor.UtilCommon.UtilCommons.NullToInt(caseContext.Rows[0][_idCaseAccess], 0), credential.UserId);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return hasAccess;
        }

        /// <summary>
        /// Validates has access by exceptions
        /// </summary>
        /// <param name="caseContext">The case context</param>
        /// <returns>boolean if there is any exception</returns>
        private bool HasAccessByExceptions(DataTable caseContext)
        {
            // Assumes at least one row; an empty table throws when row 0 is read.
            if (caseContext != null)
            {
                //Validate if it is a case comming from a adhoc sub process
                Guid guidAdhoc;
                // Any value that parses as a Guid counts, including the empty Guid; null or text
                // values do not.
                if (Guid.TryParse(caseContext.Rows[0]["guidAdhocProcess"].ToString(), out guidAdhoc))
                {
                    return true;
                }

                //Validate if it is a case comming from a plan
                Guid guidPlan;
                if (Guid.TryParse(caseContext.Rows[0]["guidPlan"].ToString(), out guidPlan))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the Id of user
        /// </summary>
        /// <param name="userNameAndDomain">The user name and domain</param>
        /// <returns>The Id user</returns>
        private int GetIdUser(string userNameAndDomain)
        {
            int tmpIdUser = 0;

            // The user manager is disposed even when the lookup throws.
            using (CUserManager authUserManager = new CUserManager())
            {
                var user = authUserManager.getUser(userNameAndDomain);
                if (user != null)
                {
                    tmpIdUser = user.Id;
                }

                else
                {

                    throw new COrganizationException(PrireNor.Defs.BaseApplicationException.ENumberError.ConventionConfigBD, "The user does not exist in PrireNor");
                }
            }
            return tmpIdUser;
        }

        /// <summary>
        /// Gets the GetCaseAccessUsers of user
        /// </summary>
        /// <param name="idCase">The case identifier</param>
        /// <returns>The list of user</returns>
        public ArrayList GetCaseAccessUsers(int idCase)
        {
            DataTable caseAccessUsers = _caseAccessDA.GetCaseAccessUsers(idCase);
            _caseAccessDA.Dispose();
            // Values are boxed as stored in the row, so Contains with an int matches only if the
            // column holds Int32.
            return new ArrayList(
                caseAccessUsers.AsEnumerable()
                .Select(row=> row["IdUser"])
                .ToArray());
        }

        /// <summary>
        /// Gets the GetCaseAccessUsersByidCaseAccess of user
        /// </summary>
        /// <param name="idCaseAccess">The case access</param>
        /// <returns>The list of user</returns>
        public ArrayList GetCaseAccessUsersByidCaseAccess(int idCaseAccess)
        {
            DataTable caseAccessUsers = _caseAccessDA.GetCaseAccessUsersByidCaseAccess(idCaseAccess);
            _caseAccessDA.Dispose();
            return new ArrayList(
                caseAccessUsers.AsEnumerable()
                .Select(row => row["IdUser"])
                .ToArray());
        }

        /// <summary>
        /// Clear the case permissions
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        public void ClearCasePermissions(int idCase)
        {
            var idCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);
            if (idCaseAccess.HasValue)
            {
                _caseAccessDA.ClearCasePermissions(idCaseAccess.Value);
            }
        }

        /// <summary>
        /// Clear the case permissions
        /// </summary>
        /// <param name="casesList">List of cases</param>    
        public void ClearCasePermissions(List<int> casesList)
        {
            // Each case is looked up on its own; cases without an access record are skipped.
            foreach (var idCase in casesList)
            {
                var idCaseAccess = _caseAccessDA.GetIdCaseAccess(idCase);
                if (idCaseAccess.HasValue)
                {
                    _caseAccessDA.ClearCasePermissions(idCaseAccess.Value);
                }
            }
        }

        /// <summary>
        /// Add new users to list
        /// </summary>
        /// <param name="idCaseAccess">idCaseAccess</param>
        /// <param name="users">Current list</param>
        /// <returns>New List</returns>
        private List<int> GetNewUsers(int idCaseAccess, List<int> users)
        {
            List<int> newUsers = new List<int>();

            //Get old users in DB
            ArrayList oldUsers = this.GetCaseAccessUsersByidCaseAccess(idCaseAccess);

            //Compare it with users Selected
            foreach (int user in users)
            {
                // Repeated ids in the input are not removed here, so one id listed twice is added
                // twice.
                if (!oldUsers.Contains(user))
                {
                    newUsers.Add(user);
                }
            }

            return newUsers;
        }

        /// <summary>
        /// Validate users in groups of at most 1000
        /// </summary>
        /// <param name="users">List of users</param>
        /// <returns>List of valid users</returns>
        private List<int> ValidateUsers(List<int> users)
        {
            // Validation is split into groups of 1000 ids per database call, as in revoke.
            var lstUsers = Split(users, 1000);

            List<int> validUsers = new List<int>();

            foreach (List<int> users2 in lstUsers)
            {
                var dt = _caseAccessDA.ValidateUsers(users2);
                validUsers.AddRange(dt.AsEnumerable().Select(row => Convert.ToInt32(row["IdUser"])));
            }

            return validUsers;
        }

        /// <summary>
        /// Divides the list
        /// </summary>
        /// <param name="source">List of user</param>
        /// <param name="maxSubItems">Max size</param>
        /// <returns>List of List of User</returns>
        private List<List<int>> Split(List<int> source, int maxSubItems)
        {
            // Items keep their order; the group number is the index divided by the size, e.g.
            // index 1500 with size 1000 lands in the second group.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / maxSubItems)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}

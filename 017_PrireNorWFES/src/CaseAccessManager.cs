using System;
using System.Collections.Generic;
using PrireNor.WFES.DA;
using System.Data;
using PrireNor.Defs;
using System.Data.SqlClient;
using Prirenor.DA;
using PrireNor.Organization;

namespace PrireNor.WFES
{
    /// <summary>
    /// Used to grant or revoke the access to a case.
    /// </summary>
    public class CaseAccessManager : IDisposable
    {
        /// <summary>
        /// Every public member opens and disposes its own CaseAccessDA, so no connection or state
        /// is held between calls and the instance can be reused freely.
        /// </summary>
        [Obsolete("Use ICaseAccessServices istead")]
        public void GrantCaseAccess(Int32 idCaseAccess, Int32 idUser)
        {
            // The data-access object is scoped to this one call and released even when the grant
            // throws.
            using (var dataAccess = new CaseAccessDA()) {
                dataAccess.GrantCaseAccess(idCaseAccess, idUser);
            }         
        }

        [Obsolete("Use ICaseAccessServices istead")]
        public void GrantCaseAccess(Int32 idCaseAccess, String userNameAndDomain) { 
            Int32 userIdByName = 0;
            // Resolving the name first means an unknown user raises COrganizationException before
            // any access row is written.
            userIdByName = GetIdUser(userNameAndDomain);
            GrantCaseAccess(idCaseAccess, userIdByName);
        }

        [Obsolete("Use ICaseAccessServices istead")]
        public void GrantCaseAccess(Int32 idCaseAccess, List<Int32> users)
        {
            using (var dataAccess = new CaseAccessDA())
            {
                dataAccess.GrantCaseAccess(idCaseAccess, users);
            }
        }
        /// <summary>
        /// Granta a user acees to a case
        /// </summary>
        /// <param name="idCase">case id</param>
        /// <param name="idUser">user id</param>
        [Obsolete("Use ICaseAccessServices instead")]
        public void GrantCaseAccessByIdCase(Int32 idCase, Int32 idUser)
        {
            using (var dataAccess = new CaseAccessDA())
            {
                Int32? idCaseAccess = dataAccess.GetIdCaseAccess(idCase);

                // When the case has no case-access id the grant is silently skipped, so callers
                // get no error for a case without access control.
                if (idCaseAccess != null && idCaseAccess.HasValue)
                {
                    dataAccess.GrantCaseAccess(idCaseAccess.Value, idUser);
                }
            }        
        }


        
        /// <summary>
        /// Gets the case information and context for a specific case identified by its radnumber.
        /// </summary>
        /// <param name="radNumber">The radnumber identifier of the case.</param>
        /// <returns>The case or workItem information and the context of the case.</returns>
        [Obsolete("Use ICaseAccessServices instead")]
        public DataTable GetCaseContextByRadnumber(string radNumber)
        {
            using (CaseAccessDA casesDA = new CaseAccessDA())
            {
                return casesDA.GetCaseContextByRadNumber(radNumber);
            }         
        }

        [Obsolete("Use ICaseAccessServices istead")]
        public void RevokeCaseAccess(Int32 idCaseAccess, Int32 idUser)
        {
            using (var dataAccess = new CaseAccessDA())
            {
                dataAccess.RevokeCaseAccess(idCaseAccess, idUser);
            }
        }

         [Obsolete("Use ICaseAccessServices istead")]
        public void RevokeCaseAccess(Int32 idCaseAccess, String userNameAndDomain){
            Int32 userIdByName = GetIdUser(userNameAndDomain);
            RevokeCaseAccess(idCaseAccess, userIdByName);
        }

         [Obsolete("Use ICaseAccessServices istead")]
        public void RevokeCaseAccess(Int32 idCaseAccess, List<Int32> users)
        {
            using (var dataAccess = new CaseAccessDA())
            {
                dataAccess.RevokeCaseAccess(idCaseAccess, users);
            }
        }

        /// <summary>
        /// Revoke accees ton the case for the specified user
        /// </summary>
        /// <param name="idCase">case id</param>
        /// <param name="idUser">user id</param>
        [Obsolete("Use ICaseAccessServices istead")]
        public void RevokeCaseAccessByIdCase(Int32 idCase, Int32 idUser)
        {

            using (var dataAccess = new CaseAccessDA())
            {

                Int32? idCaseAccess = dataAccess.GetIdCaseAccess(idCase);

                // Same rule as the grant: a case with no case-access id revokes nothing and raises
                // no error.
                if (idCaseAccess != null && idCaseAccess.HasValue)
                {
                    dataAccess.RevokeCaseAccess(idCaseAccess.Value, idUser);
                }
            }
        }

        /// <summary>
        /// Gets the id case access for this case
        /// </summary>
        /// <param name="idCase"> case id</param>
        /// <returns>the id case access, if any</returns>
        [Obsolete("Use ICaseAccessServices istead")]
        public Int32? GetIdCaseAccess(Int32 idCase)
        {
            using (var dataAccess = new CaseAccessDA())
            {
                return dataAccess.GetIdCaseAccess(idCase);
            }
        }

        /// <summary>
        /// Determines if the user has access to case
        /// </summary>
        /// <param name="idCaseAccess">case access id</param>
        /// <param name="idUser">user id</param>
        /// <returns>true if access is granted</returns>
        [Obsolete("Use ICaseAccessServices istead")]
        public bool IsAccessGranted(Int32? idCaseAccess, Int32 idUser)
        {
            // The case-access id may be null here; the data access decides what a null id means
            // for the answer.
            using (var dataAccess = new CaseAccessDA())
            {
                return dataAccess.IsAccessGranted(idCaseAccess, idUser);
            }            
        }

        /// <summary>
        /// Determines if the user has access to case
        /// </summary>
        /// <param name="guid">case guid</param>
        /// <param name="idUser">user id</param>
        /// <returns>true if access is granted</returns>
        [Obsolete("Use ICaseAccessServices istead")]
        public bool IsAccessGranted(Guid guid, Int32 idUser)
        {

            using (var dataAccess = new CaseAccessDA())
            {
                return dataAccess.IsAccessGranted(guid, idUser);
            }
        }

        [Obsolete("Use ICaseAccessServices istead")]
        private int GetIdUser(String userNameAndDomain)
        {
            // Zero is only a placeholder; the method either returns a real id or throws, so zero
            // never reaches a grant or revoke.
            Int32 userId = 0;
            using (var userManager = new CUserManager()) {
                CUser user = userManager.getUser(userNameAndDomain);
                if (user != null)
                {
                    userId = user.Id;
                }
                else {
                    // Throwing instead of returning zero keeps callers from granting or revoking
                    // access for a user id that does not exist.
                    throw new COrganizationException(BaseApplicationException.ENumberError.USER_NOT_EXISTS, "The user does not exist in PrireNor");
                }
            }
            return userId;
        }

        #region IDisposable Members

        /// <summary>
        /// Release all the resources used by this component
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}

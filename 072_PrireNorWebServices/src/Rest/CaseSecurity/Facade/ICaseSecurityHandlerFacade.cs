/*
 * Declares case-security operations. Application and process-tree lookups are credential-scoped,
 * and the tree takes a user id and two more flags than the application handler's version.
 * Permissions are transferred or revoked either across all processes or for one process id, and
 * each of those calls returns a CaseSecurityResponse.
 */
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.ApplicationHandler.Model;
using Prirenor.Metadata.Authorization;
using PrireNor.Web.Services.Rest.CaseSecurity.Model;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.CaseSecurity.Facade
{
    public interface ICaseSecurityHandlerFacade
    {
        #region GET Methods

        List<CApplicationVO> GetApplications(ICredential credential);
        CategoriesData GetProcessesTree(ICredential credential, int idApp, int idCategory, bool v, bool filterStartEvent, AuthorizationObjectType authObjectType, int idUser, bool filterOnlyCasesSecurityON, bool isCaseManager);

        #endregion

        #region POST methods
        /// <summary>
        /// Only the all-processes transfer takes a second credential besides the caller's; the
        /// per-process variants receive the process as a plain int.
        /// </summary>
        CaseSecurityResponse TransferPermissionsAllProcesses(ICredential credential, ICredential credentialUserFrom, TransferRequest request);
        CaseSecurityResponse TransferPermissionsProcess(ICredential credential, TransferRequest request, int idProcess);
        CaseSecurityResponse RevokePermissionsAllProcesses(ICredential credential, RevokeRequest request);
        CaseSecurityResponse RevokePermissionsProcess(ICredential credential, RevokeRequest request, int idProcess);
        /// <summary>
        /// Unlike the other methods here, this takes no credential, only a user id and a list of
        /// process ids, and returns long values.
        /// </summary>
        IEnumerable<long> GetProcessesWithCaseSecurity(int idUser, List<int> idProcess);

        #endregion
    }
}

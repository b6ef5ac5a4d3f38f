/*
 * Passes assignment lookups straight to static data helpers: the least-assigned user among the
 * given ids, and the default assignee of a process in an organization.
 */
using PrireNor.Defs;
using PrireNor.WFES.DA;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.Data.Assignations
{
    internal class PreconditionDA
    {
        internal int GetLessAssignedUserId(List<int> userIds)
        {
            return CAssignationCountDA.GetLessAssignedUserId(userIds);
        }

        internal int GetIdDefaultAssignedToProcess(int idProcess, int idOrganization)
        {
            return CProcessManager.getDefaultAssignationUserToProcess(idProcess, idOrganization);
        }
    }
}

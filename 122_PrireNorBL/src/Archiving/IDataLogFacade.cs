using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Interfaces.CaseLog;
using Prirenor.Interfaces.EntityLog;

namespace PrireNor.BL.Archiving
{
    /// <summary>
    /// The logs of a case (activities, entities, users, administration, transitions) as 072's
    /// case handler and 042's log pages read them.
    /// </summary>
    public interface IDataLogFacade : IUserLogFacade
    {
        DataTable GetActivityLog(int idCase);

        List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkitemFrom);

        List<EntityLogInfo> GetEntityLogEntry(int idCase);

        List<UserLogDetailInfo> GetEntityDetailLogEntry(int idCase, int idEnt, string userFullName, string attribDisplayName);

        List<UserLogDetailInfo> GetUserLogEntry(int idCase);

        List<UserLogDetailInfo> GetUserDetailLogEntry(int idCase, int idUser, string userFullName, string attribDisplayName);

        List<AdminLogInfo> GetAdminLog(int idCase);

        DataTable GetTrailUsers(int idCase, Guid guidTask);

        DataTable GetTrailInfoWithoutUsers(Guid guid);

        DataTable LocalizeDataTable(DataTable dtData);
    }
}

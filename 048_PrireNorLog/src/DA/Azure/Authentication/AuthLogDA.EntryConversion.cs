using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AuthLog;
using LanguageExt;

namespace PrireNor.Log.DA.Azure.Authentication
{
    public partial class AuthLogDA
    {
        /// <summary>
        /// Turns table entries into AuthLogInfo records. With pagination info only the current
        /// page is returned (pages count from 1, as in the local store); without it, every entry.
        /// </summary>
        private static IEnumerable<AuthLogInfo> FromAuthLogEntryToAuthLogInfo(IEnumerable<AuthLogEntry> authLogEntries, Option<PaginationInfo> paginationInfo)
        {
            var authLogInfos = authLogEntries.Select(entry => new AuthLogInfo
            {
                IdUser = entry.IdUser,
                Date = entry.Date,
                Domain = entry.Domain,
                UserName = entry.UserName,
                IpAddress = entry.IpAddress,
                IdAuthLogEventType = entry.IdAuthLogEventType,
                IdAuthLogEventSubType = entry.IdAuthLogEventSubType
            });

            return paginationInfo.Match(
                p => authLogInfos.Skip(p.PageSize * (p.CurrentPage - 1)).Take(p.PageSize),
                () => authLogInfos);
        }
    }
}

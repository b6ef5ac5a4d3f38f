using System.Collections.Generic;
using Prirenor.UtilCommon;
using Prirenor.Interfaces.AuthLog;

namespace PrireNor.Log
{
    /// <summary>
    /// Defines methods to write and query authentication log activity
    /// </summary>
    public interface AuthLogService : ILoggerService
    {
        /// <summary>
        /// Adds the authentication event log to BAAuthLog
        /// </summary>
        /// <param name="idUser">User Identifier</param>
        /// <param name="domain">Authentication Domain</param>
        /// <param name="userName">Username of connection</param>
        /// <param name="ipAddress">IP Adress</param>
        /// <param name="authEventLogSubtype">Authentication event subtype. <see cref="AuthenticationLogEventSubType"/></param>
        /// <param name="authEventLogtype">Authentication event type. <see cref="AuthenticationLogEventType"/></param>
        void AddToAuthenticationLog(int idUser, string domain, string userName, string ipAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype);

        /// <summary>
        /// Gets the authentication log in all its fields
        /// </summary>
        /// <param name="authLogParameters">Authentication Log Parameters <see cref="AuthLogParameters"/></param>
        /// <param name="paginationInfo">Pagination info.<see cref="PaginationInfo"/></param>
        /// <returns>Authentication Log Info list<see cref="AuthLogInfo"/></returns>
        System.Collections.Generic.List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo);

        /// <summary>
        /// Gets authentication log with event type of BAD_LOGIN_LOCKING 
        /// </summary>
        /// <param name="idUser">User Identifier</param>
        /// <returns> A list indicating the details of the lock events<see cref="AuthLogInfo"/> </returns>
        List<AuthLogInfo> GetLockMaxLoginAttemptsEventByUser(int idUser);
        
        /// <summary>
        /// Gets authentication log with event type of BAD_LOGIN
        /// </summary>
        /// <param name="idUser">User Identifier</param>
        /// <returns> A list of the details of the last login attempts<see cref="AuthLogInfo"/> </returns>
        List<AuthLogInfo> GetLastFailedLoginByUser(int idUser);

        /// <summary>
        /// Gets authentication log with event type of BAD_LOGIN_LOCKING and GOOD_LOGIN
        /// </summary>
        /// <param name="idUser">User Identifier</param>
        /// <returns> A list indicating the details of the lock events<see cref="AuthLogInfo"/> </returns>
        AuthLogInfo GetLastLockedAccountEventByUser(int idUser);
        
        /// <summary>
        /// Gets authentication log with event type of GOOD_LOGIN
        /// </summary>
        /// <param name="idUser">Identifier User</param>
        /// <returns> Details the last date the user successfully loged<see cref="AuthLogInfo"/></returns>
        AuthLogInfo GetLastLoginDate(int idUser);
    }
}

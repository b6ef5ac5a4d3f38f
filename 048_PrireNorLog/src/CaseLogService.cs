using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Interfaces.CaseLog;

namespace PrireNor.Log
{
    /// <summary>
    /// The class defines methods to manage case log table (BACaseLog, BAProcessStateLog, BAAdminLog)
    /// </summary>
    public interface CaseLogService : ILoggerService
    {
        /// <summary>
        /// Adds an entry to the BAProcessState table
        /// </summary>
        /// <param name="m_idCase">Case identifier</param>
        /// <param name="m_processState">Process state identifier</param>
        /// <param name="m_idUser">User identifier</param>
        /// <param name="m_entryDate">Entry date of action</param>
        /// <param name="m_duration">Duration</param>
        void addToProcessStateLog(int m_idCase, EProcessState m_processState, int m_idUser, DateTime m_entryDate, int m_duration);

        /// <summary>
        /// Adds an entry to the BACaseLog table
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="radNumber">Radicate number</param>
        void addToCaseLog(int idCase, string radNumber);

        /// <summary>
        /// Gets last process entry state date
        /// </summary>
        /// <param name="iProcId">Process identifier</param>
        /// <returns>Date of last process</returns>
        DateTime getLastProcessStateLogEntry(int iProcId);

        /// <summary>
        /// Gets last process entry state
        /// </summary>
        /// <param name="iProcId">Process identifier</param>
        /// <returns>Identifier of last process state <see cref="PrireNor.Defs.EProcessState"/></returns>
        EProcessState getLastProcessEntryState(int iProcId);

        /// <summary>
        /// Gets the admin log info
        /// </summary>
        /// <param name="idCase">Identifier of case</param>
        /// <returns>List of admin logs<see cref="AdminLogInfo"/></returns>
        List<AdminLogInfo> GetAdminLog(int idCase);

        /// <summary>
        /// Gets all case log records
        /// </summary>
        /// <returns> All case log records <see cref="CaseLogInfo"/></returns>
        List<CaseLogInfo> GetAllCaseLogResult();

        /// <summary>
        /// Gets all Process log records
        /// </summary>
        /// <returns>List of BAWF logs<see cref="BAWFCaseLogInfo"/></returns>
        List<BAWFCaseLogInfo> GetAllBAWFCaseLogResult();
    }
}

using System;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log
{
    /// <summary>
    /// Per-entity log of a spreadsheet import. Each log is keyed by the pair of entity GUID and
    /// idLog.
    /// </summary>
    public interface ILogUpdateEntity
    {
        /// <summary>
        /// Adds the log message.
        /// </summary>
        /// <param name="guidEntity">The unique identifier entity.</param>
        /// <param name="idLog">The identifier log.</param>
        /// <param name="message">The message.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="typeLog">The type log.</param>
        void AddLogMessage(Guid guidEntity, string idLog, string message, string userName, string typeLog);

        /// <summary>
        /// Checks if a file has been created for the entity.
        /// </summary>
        /// <param name="guidEntity">The unique identifier entity.</param>
        /// <param name="idLog">The identifier log.</param>
        /// <returns>If file exists for this entity true; otherwise false.</returns>
        bool FileIsCreated(Guid guidEntity, string idLog);

        /// <summary>
        /// Gets the log file.
        /// </summary>
        /// <param name="guidEntity">The unique identifier entity.</param>
        /// <param name="idLog">The identifier log.</param>
        /// <returns>The file in bytes</returns>
        byte[] GetLogFile(Guid guidEntity, string idLog);
    }
}

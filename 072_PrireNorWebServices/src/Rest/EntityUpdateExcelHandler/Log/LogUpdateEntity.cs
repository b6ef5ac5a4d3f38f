using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using System;
using System.IO;
using System.Web;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log
{
    /// <summary>
    /// Class where the operations with log files are indicated
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LogUpdateEntity : ILogUpdateEntity
    {
        /* Path principal Directory */
        private readonly string PRINCIPALDIR = "Logs";

        /* Entity Directory */
        private readonly string ENTITYDIR = "UpdateEntitiesExcel";

        /* Enity Name file */
        private readonly string NAMEFILE = "Update_Opeartion";

        /* Entity log file extension*/
        private readonly string EXTENSIONFILE = ".log";

        /// <summary>
        /// Adds a line to the log file of the entity
        /// </summary>
        /// <param name="guidEntity">Entity Guid</param>
        /// <param name="idOperation"></param>
        /// <param name="message">Messaje to add</param>
        /// <param name="userName">User login registered</param>
        /// <param name="typeLog">Log type (news, warnings, errors)</param>
        public void AddLogMessage(Guid guidEntity, string idOperation, string message, string userName, string typeLog)
        {
            // The log path is UploadPath/Logs/UpdateEntitiesExcel/<entity
            // guid>/Update_Opeartion<idOperation>.log, one file per operation.
            var uploadPathDir = CSettingsFactory.Settings["UploadPath"];
            var pathFile = Path.Combine(uploadPathDir, PRINCIPALDIR, ENTITYDIR, guidEntity.ToString(), NAMEFILE + idOperation + EXTENSIONFILE);
            CreateDirectoryIfNotFound(pathFile);

            // Append mode adds lines to the file across calls; each line holds time, user, IP,
            // upper-cased type and message, separated by tabs.
            using (var dataFile = new StreamWriter(pathFile, true))
                dataFile.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", DateTime.Now, userName, GetIP(), typeLog.ToUpper(), message));
        }

        public bool FileIsCreated(Guid guidEntity, string idLog)
        {
            var uploadPathDir = CSettingsFactory.Settings["UploadPath"];
            return File.Exists(Path.Combine(uploadPathDir, PRINCIPALDIR, ENTITYDIR, guidEntity.ToString(), NAMEFILE + idLog + EXTENSIONFILE));
        }

        /// <summary>
        /// Read a log file and return the stream
        /// </summary>
        /// <param name="guidEntity">Guid entity</param>
        /// <returns>Binary file</returns>
        public byte[] GetLogFile(Guid guidEntity, string idLog)
        {
            var uploadPathDir = CSettingsFactory.Settings["UploadPath"];
            var filePath = Path.Combine(uploadPathDir, PRINCIPALDIR, ENTITYDIR, guidEntity.ToString(), NAMEFILE + idLog + EXTENSIONFILE);

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The attachment file was not found.");
            }

            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Check if the directory exist sino create it
        /// </summary>
        /// <param name="fullPath">File Path</param>
        private void CreateDirectoryIfNotFound(string fullPath)
        {
            // Only the parent folder is created; a path with no directory part throws.
            var uploadPath = Path.GetDirectoryName(fullPath);
            if (string.IsNullOrWhiteSpace(uploadPath))
            {
                throw new DirectoryNotFoundException("The directory for attachments was not found.");
            }

            if (!Directory.Exists(uploadPath))
            {
                Directory.CreateDirectory(uploadPath);
            }
        }

        /* Gets the IP To log file */
        private string GetIP()
        {
            // Prefers the forwarded header, which may list several addresses; needs a current HTTP
            // request.
            var ipAddress = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }

            return ipAddress;
        }
    }
}

/*
 * Purges case attachment and case resource rows flagged isDeleted whose date is earlier than a
 * given value, together with their stored content. Attachment rows with storage 1 drive directory
 * removal under the UploadPath setting, and rows with storage 3 drive blob deletion through the
 * cloud storage adapter. Both lists are read before the rows are deleted inside a transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using PrireNor.Interop;
using PrireNor.Scheduler;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.DataServices;
using PrireNor.Defs;
using Prirenor.Settings;
using System.IO;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.CloudStorage;
using static PrireNor.Defs.BaseApplicationException;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.DA
{
    public class DeleteCaseResourcesDA
    {

        /// <summary>
        /// Deletes the case resources.By Case.
        /// </summary>
        /// <param name="dateFrom">The date from.</param>
        /// <exception cref="Prirenor.DA.Exceptions.ProviderException"></exception>
        /// <exception cref="CSchedulerException"></exception>
        public void DeleteCaseResources(long dateFrom)
        {
            string deleteCaseAttachmentsQuery = @" DELETE BACASEATTACHMENT WHERE isDeleted = 1 AND caseAttachDate < @dateFrom ";
            string deleteCaseResourcesQuery = @" DELETE BACASERESOURCE WHERE isDeleted = 1 AND caseResDate < @dateFrom ";
            string selectReferencesQueryFileSystem = @"SELECT idCaseAttach, caseAttachPath FROM BACASEATTACHMENT WHERE storage = 1 AND isDeleted = 1 AND caseAttachDate < @dateFrom";
            string selectReferencesQueryBlob = @"SELECT idCaseAttach, caseAttachPath FROM BACASEATTACHMENT WHERE storage = 3 AND isDeleted = 1 AND caseAttachDate < @dateFrom";

            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Paths are read first because the deletes below remove the rows that hold
                    // them; @dateFrom is added again before each statement.
                    provider.AddParameter("@dateFrom", EDataType.BigInt, 8, dateFrom);
                    DataTable directories = provider.RunQuery(selectReferencesQueryFileSystem, "files").Tables[0];

                    provider.AddParameter("@dateFrom", EDataType.BigInt, 8, dateFrom);
                    DataTable files = provider.RunQuery(selectReferencesQueryBlob, "files").Tables[0];

                    provider.BeginTransaction();

                    provider.AddParameter("@dateFrom", EDataType.BigInt, 8, dateFrom);
                    provider.ExecuteQuery(deleteCaseAttachmentsQuery);
                    provider.AddParameter("@dateFrom", EDataType.BigInt, 8, dateFrom);
                    provider.ExecuteQuery(deleteCaseResourcesQuery);

                    // Directories and blobs are removed after the row deletes but before Commit,
                    // so a rollback restores only the rows, not content already removed.
                    this.DeleteFileSystemDirectories(directories);
                    this.DeleteBlobFiles(files);

                    provider.Commit();
                }
                catch (ProviderException ex)
                {
                    // Only ProviderException triggers the rollback and the translation to
                    // Escalation_CouldNotDeleteCaseResources.
                    provider.Rollback(true);

                    throw new CSchedulerException(ENumberError.Escalation_CouldNotDeleteCaseResources, ex.Message, ex);
                }
            }
        }

        #region Utilities
        private void DeleteFileSystemDirectories(DataTable directories)
        {
            var uploadPath = CSettingsFactory.Settings["UploadPath"];

            if (directories.Rows.Count > 0)
                foreach (DataRow item in directories.Rows)
                {
                    var attachPath = item["caseAttachPath"].ToString();
                    // With no stored path the directory is UploadPath\Resources\idCaseAttach;
                    // otherwise it is the folder holding the stored path beneath it, e.g. id 42
                    // with "sub\a.pdf" removes UploadPath\Resources\42\sub recursively.
                    var path = String.IsNullOrWhiteSpace(attachPath)
                        ? Path.Combine(uploadPath, "Resources", item["idCaseAttach"].ToString())
                        : Path.GetDirectoryName(Path.Combine(uploadPath, "Resources", item["idCaseAttach"].ToString(), attachPath));
                    if (!String.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                        Directory.Delete(path, true);
                }
        }

        private void DeleteBlobFiles(DataTable files)
        {
            if (files.Rows.Count > 0)
            {
                var storageAdapter = ServiceLocator.GlobalLazyComponentForLegacyCode<ICloudStorageAdapterProvider>.Service.GetAdapter();
                var fileIds = from DataRow row in files.Rows
                              select row["idCaseAttach"].ToString().ToLower();

                // Blob names are the lower-cased attachment ids; deletions run concurrently on one
                // adapter, and a failure surfaces as an AggregateException after the loop, which
                // the ProviderException handler in DeleteCaseResources does not catch.
                Parallel.ForEach(fileIds.ToList(), (Action<string>)(fileId =>
                {
                    if (!String.IsNullOrWhiteSpace(fileId))
                        storageAdapter.DeleteBlob(fileId, null);
                }));
            }
        }

        #endregion
    }
}

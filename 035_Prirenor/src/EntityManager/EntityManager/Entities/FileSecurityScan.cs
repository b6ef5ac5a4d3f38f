/*
 * Runs a malware scan over uploaded bytes when the FileSecurityScan setting is on. It throws
 * FileUploadRecordSecurityThreatException, with a localized message naming the file, when the
 * scanner reports the content as dirty.
 */
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Malware;
using PrireNor.Defs;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    public class FileSecurityScan
    {
        /// <summary>
        /// Scan the file for malware using standard Prirenor components.
        /// </summary>
        public static void FileScan(sbyte[] data, string fileName)
        {
            // Null content returns before the setting is even read.
            if (data == null)
            {
                return;
            }

            // The setting defaults to false, so scanning is off unless it is configured; the
            // scanner works under the project's temporary folder.
            bool isScanEnabled = CSettingsFactory.GetBoolean("FileSecurityScan", false);
            if (isScanEnabled)
            {
                IScanner scanner = new Scanner();
                var rootPath = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary);
                var scanResult = scanner.Scan(data, rootPath, fileName);
                // Only a Dirty result rejects the file; every other result lets the caller go on.
                if (scanResult == ScanResult.Dirty)
                {
                    throw new FileUploadRecordSecurityThreatException(
                        BaseApplicationException.ENumberError.FileUploadRecord_SecurityThreat,
                        string.Format(CResources.GetResourceString("FileUploadRecord_SecurityThreat",
                            "File '{0}' cannot be uploaded because contains a SECURITY THREAT. Please try to upload other file."), fileName));
                }
            }
        }
    }
}

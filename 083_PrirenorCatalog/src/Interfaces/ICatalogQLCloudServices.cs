/*
 * Cloud deployment and package transfer; every method takes a root Guid, a catalog URL and a
 * token. Export and import each have an execute call and a status check that returns
 * CloudDeploymentStatus. Packages are read whole, by page or by stream. Imports are either
 * uploaded with an isFirstPackage flag or passed straight to the stream variant.
 */
using System;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLCloudServices
    {
        /// <summary>
        /// lastChangesetId defaults to 0 in both GetPackage methods.
        /// </summary>
        ExportImportPackage GetPackage(Guid root, string catalogUrl, string token, int lastChangesetId = 0);

        ExportImportPackage GetPackagePage(Guid root, string catalogUrl, string token, int page, int lastChangesetId = 0);

        void ExecuteDeploymentExport(Guid root, string catalogUrl, string token, ExportOptions exportOptions);

        /// <summary>
        /// Check the deployment status
        /// </summary>
        CloudDeploymentStatus CheckDeploymentExport(Guid root, string catalogUrl, string token);

        CloudDeploymentStatus CheckDeploymentImport(Guid root, string catalogUrl, string token);

        ExportImportPackage QueryDeploymentExport(Guid root, string catalogUrl, string token, bool includeDeletedObjects, int page);

        ExportImportPackage QueryDeploymentExportByStream(Guid root, string catalogUrl, string token, bool includeDeletedObjects);

        void UploadDeploymentImportPackage(Guid root, string catalogUrl, string token, ExportImportPackage package, bool isFirstPackage);

        void ExecuteDeploymentImport(Guid root, string catalogUrl, string token, string userName);

        void ExecuteDeploymentImportByStream(Guid root, string catalogUrl, string token, string userName, ExportImportPackage package);
    }
}

using Prirenor.MD.Deployment;
using Prirenor.Metadata.Process.Catalog;
using System.Collections.Generic;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Process
{
    /// <summary>
    /// Defines de method to load catalog objects from deployment database 
    /// /// </summary>
    internal interface IProcessCatalogLoader
    {
        /// <summary>
        /// Gets the catalog objects to deploy.
        /// </summary>
        /// <returns>List of <see cref="CatalogObject"/></returns>
        List<CatalogObject> LoadCatalogObjects(Prirenor.MD.Deployment.Catalog catalog);
    }
}

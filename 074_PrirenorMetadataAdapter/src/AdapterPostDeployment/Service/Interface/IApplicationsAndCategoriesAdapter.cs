using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Service.Interface
{
    /// <summary>
    /// Builds the relational application and category rows of a deployed catalog set.
    /// </summary>
    internal interface IApplicationsAndCategoriesAdapter
    {
        /// <summary>Called from the Studio.</summary>
        IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration);

        /// <summary>Called from the admin tool.</summary>
        IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration);
    }
}

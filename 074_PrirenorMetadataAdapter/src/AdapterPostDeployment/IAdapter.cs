/*
 * Contract that yields relational objects for a catalog objects set and configuration. The two
 * overloads differ only in taking an IRelationGuidId or an IRelationalObjectUtil.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    interface IAdapter
    {
         IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, DA.CConfiguration cConfiguration);
         IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, DA.CConfiguration cConfiguration);
    }
}

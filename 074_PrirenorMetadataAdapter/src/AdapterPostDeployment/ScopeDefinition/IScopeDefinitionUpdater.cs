/*
 * Updates scope definitions held in a list of relational objects. The scope data comes either from
 * a whole deployment catalog or from a given list of scope attribute catalog objects.
 */
using Prirenor.Catalog;
using Prirenor.MD.Deployment;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition
{
    internal interface IScopeDefinitionUpdater
    {
        void Update(Prirenor.MD.Deployment.Catalog catalog, List<IRelationalObject> relationalObjects);

        void Update(List<CatalogObject> scopeAttributes, List<IRelationalObject> relationalObjects);
    }
}

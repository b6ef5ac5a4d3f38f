/*
 * Fills in the scope definition id of task and workflow rows. For each one it finds the scope
 * attribute whose parent is that task or workflow and converts the attribute's GUID to a numeric
 * id through IRelationGuidId. The catalog overload filters the catalog down to scope attributes
 * and hands them to the list overload, which changes the relational objects in place.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ScopeDefinitionUpdater : IScopeDefinitionUpdater
    {
        private readonly IRelationGuidId _relationGuidId;

        public ScopeDefinitionUpdater(IRelationGuidId relationGuidId)
        {
            _relationGuidId = relationGuidId;
        }

        public void Update(Prirenor.MD.Deployment.Catalog catalog, List<IRelationalObject> relationalObjects)
        {
            // ToList evaluates the filter once, so the list overload scans a fixed list for every
            // relational object.
            var scopeAttributes = catalog.Objects.Where(c => c.Type == Prirenor.Catalog.Objects.ScopeAttribute).ToList();

            Update(scopeAttributes, relationalObjects);
        }

        public void Update(List<CatalogObject> scopeAttributes, List<IRelationalObject> relationalObjects)
        {
            foreach (var relationalObject in relationalObjects)
            {
                // Relational objects of any other type pass through unchanged.
                switch (relationalObject)
                {
                    case TaskRelational task:
                        // Find returns the first attribute whose ParentId matches, so only one
                        // scope per task is used. A task with no match keeps its current
                        // idScopeDef.
                        var taskScopeAttribute = scopeAttributes.Find(s=>s.ParentId == task.guidTask);
                        if(taskScopeAttribute != null)
                        {
                            // Scope definitions are stored under TableType.BaScopeDef, which matches
                            // the key used by ScopeDefinitionMapper.
                            task.idScopeDef = _relationGuidId.GetId(taskScopeAttribute.Id, TableType.BaScopeDef);
                        }
                        break;


                    case WorkflowRelational process:
                        var processScopeAttribute = scopeAttributes.Find(s=>s.ParentId == process.guidWorkflow);

                        if(processScopeAttribute != null)
                        {
                            process.idScopeDef = _relationGuidId.GetId(processScopeAttribute.Id, TableType.BaScopeDef);
                        }
                        break;
                }
            }
        }
    }
}

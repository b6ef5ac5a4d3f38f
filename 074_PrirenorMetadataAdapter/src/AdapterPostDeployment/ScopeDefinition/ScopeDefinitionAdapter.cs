/*
 * Builds the relational rows for scope definitions and scope item definitions from a catalog
 * object set. Depending on the GetRelationalObjects overload called, it takes either typed
 * entities or raw catalog objects. Both paths handle scope attributes first and item definitions
 * second, append to one list held by the instance and return that same list. Typed entities go
 * through the static mappers with the injected IRelationGuidId, while catalog-object rows populate
 * themselves through MapFromCatalog with the supplied IRelationalObjectUtil.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition.Mappers;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition
{
    internal class ScopeDefinitionAdapter : IAdapter
    {
        private readonly IRelationGuidId _relationGuidId;
        /// <summary>
        /// Never cleared, so repeated calls on one instance return the rows of all of them
        /// together.
        /// </summary>
        private readonly List<IRelationalObject> _relationalObjects;

        public ScopeDefinitionAdapter(
            IRelationalObjectUtil relationalObjectUtil,
            IRelationGuidId relationGuidId)
        {
            _relationGuidId = relationGuidId;
            _relationalObjects = new List<IRelationalObject>();
        }

        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            // This overload reads the typed ScopeAttributes and ScopeItemDefinitions and resolves
            // ids with the IRelationGuidId given to the constructor, not the one passed here.
            List<ScopeAttribute> scopeAttributes = catalogObjectsSet.ScopeAttributes;
            List<ScopeItemDefinition> scopeItemDefinitions = catalogObjectsSet.ScopeItemDefinitions;

            return GetRelationalObjectList(scopeAttributes, scopeItemDefinitions);
        }

        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            // Attributes are adapted before items, so in the returned list every scope definition
            // row precedes the item rows.
            AdaptScopeAttributes(catalogObjectsSet.ScopeAttributesCatalog, relationalObjectUtil);
            AdaptScopeItemDefinitions(catalogObjectsSet.ScopeItemDefinitionsCatalog, relationalObjectUtil);
            return _relationalObjects;
        }

        private void AdaptScopeItemDefinitions(List<ScopeItemDefinition> scopeItemDefinitions)
        {
            foreach (ScopeItemDefinition scopeItemDefinition in scopeItemDefinitions)
            {
                // Throws ArgumentNullException for an item lacking Id or ParentId. Rows already
                // appended stay in the shared list.
                ScopeDefinitionItemRelational scopeDefinitionItemRelational = ScopeDefinitionItemMapper.BuildRelationalObjectFromCatalogObject(scopeItemDefinition, _relationGuidId);
                _relationalObjects.Add(scopeDefinitionItemRelational);
            }
        }

        private void AdaptScopeAttributes(List<ScopeAttribute> scopeAttributes)
        {
            foreach (ScopeAttribute scopeAttribute in scopeAttributes)
            {
                ScopeDefinitionRelational scopeDefinitionRelational = ScopeDefinitionMapper.BuildRelationalObjectFromCatalogObject(scopeAttribute, _relationGuidId);
                _relationalObjects.Add(scopeDefinitionRelational);
            }
        }

        private void AdaptScopeItemDefinitions(IEnumerable<Prirenor.Catalog.CatalogObject> scopeItemDefinitionsCatalog, IRelationalObjectUtil relationalObjectUtil)
        {
            foreach (var catalogObject in scopeItemDefinitionsCatalog)
            {
                var scopeDefinitionItemRelational = new ScopeDefinitionItemRelational();
                // The empty row is filled by its own MapFromCatalog from the catalog object and
                // the util.
                scopeDefinitionItemRelational.MapFromCatalog(catalogObject, relationalObjectUtil);
                _relationalObjects.Add(scopeDefinitionItemRelational);
            }
        }

        private void AdaptScopeAttributes(IEnumerable<Prirenor.Catalog.CatalogObject> scopeAttributesCatalog, IRelationalObjectUtil relationalObjectUtil)
        {
            foreach (var catalogObject in scopeAttributesCatalog)
            {
                var scopeDefinitionRelational = new ScopeDefinitionRelational();
                scopeDefinitionRelational.MapFromCatalog(catalogObject, relationalObjectUtil);
                _relationalObjects.Add(scopeDefinitionRelational);
            }
        }

        private IEnumerable<IRelationalObject> GetRelationalObjectList(List<ScopeAttribute> scopeAttributes, List<ScopeItemDefinition> scopeItemDefinitions)
        {
            // Same attribute-then-item order as the catalog-object overload.
            AdaptScopeAttributes(scopeAttributes);
            AdaptScopeItemDefinitions(scopeItemDefinitions);

            return _relationalObjects;
        }
    }
}

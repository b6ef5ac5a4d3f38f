/*
 * Handles a single change-set action on behalf of ChangeSetProcessor, writing into collections the
 * caller owns. A merge is converted to a catalog object and its related guids are recorded by the
 * relational loader. The object is then added to the merge dictionary under its Id. Any other
 * action becomes a delete adapter action appended straight to the list, except for types excluded
 * by IsTypeAvailableForDelete.
 */
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Process;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ChangeSetActionProcessor : IChangeSetActionProcessor
    {
        private readonly IConverterChangeSetAction _converterChangeSetAction;
        private readonly IRelationalLoader _relationalLoader;
        private readonly IDeleteAdapterActionBuilder _deleteAdapterActionBuilder;

        public ChangeSetActionProcessor(IConverterChangeSetAction converterChangeSetAction, IRelationalLoader relationalLoader, IDeleteAdapterActionBuilder deleteAdapterActionBuilder)
        {
            _converterChangeSetAction = converterChangeSetAction;
            _relationalLoader = relationalLoader;
            _deleteAdapterActionBuilder = deleteAdapterActionBuilder;
        }

        public void Process(ChangeSetAction changeSetAction, Dictionary<string, List<Guid>> relationaObjectsGuids, List<AdapterAction> adapterActions,
            Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge)
        {
            // The comparison is exact and case-sensitive, so only "merge" merges; any other action
            // string, including "Merge", takes the delete branch.
            if (changeSetAction.Action.Equals("merge"))
            {
                var catalogObject = _converterChangeSetAction.ToCatalagObjects(changeSetAction);
                _relationalLoader.LoadGuidFromCatalogObject(relationaObjectsGuids, catalogObject);
                // Dictionary.Add throws ArgumentException if two merge actions in the same change
                // set produce the same Id.
                catalogObjectsToMerge.Add(catalogObject.Id.Value, catalogObject);
            }
            else
            {
                if (IsTypeAvailableForDelete(changeSetAction.Type))
                {
                    adapterActions.Add(_deleteAdapterActionBuilder.Build(changeSetAction));                    
                }    
            }
        }

        /// <summary>
        /// Returns false only for "ElementGraphicsInfo", compared case-sensitively, so deletes of
        /// that type produce no adapter action.
        /// </summary>
        private bool IsTypeAvailableForDelete(string type)
        {
            var availableTypes = new List<string>() { "ElementGraphicsInfo" };
            return !availableTypes.Contains(type);
        }
    }
}

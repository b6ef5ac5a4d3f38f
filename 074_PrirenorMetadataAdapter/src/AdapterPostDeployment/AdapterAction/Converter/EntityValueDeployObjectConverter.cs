/*
 * Wraps a single metadata object as a deployment Catalog. The Catalog holds that object, built
 * from the adapter and the change set action's content, together with empty reference, index value
 * and localizable property lists and the action's Indexes.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction.Converter;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction.Converter
{
    class EntityValueDeployObjectConverter : IDeployObjectConverter
    {
        public Prirenor.MD.Deployment.Catalog Convert(ChangeSetAction action, MetadataObjectAdapter oAdapter)
        {
            List<CatalogObject> _cObjects = new List<CatalogObject>();
            _cObjects.Add(CreateCatalogObject(action, oAdapter));

            List<Reference> _refs = new List<Reference>();
            List<IndexValue> _indValues = new List<IndexValue>();
            List<LocalizableProperty> _locs = new List<LocalizableProperty>();

            return new Prirenor.MD.Deployment.Catalog(_cObjects, _refs, _indValues, _locs, action.Indexes);
        }

        private static CatalogObject CreateCatalogObject(ChangeSetAction action, MetadataObjectAdapter oAdapter)
        {
            // Id and DeployOnParent are read through Value, so both must be set; the object's
            // Content comes from the action, not from the adapter.
            return new CatalogObject(oAdapter.Id.Value, oAdapter.ParentId, oAdapter.CatalogName, oAdapter.Type, oAdapter.DeployOnParent.Value, 0)
                       {
                           Content = action.Content
                       };
        }
    }
}

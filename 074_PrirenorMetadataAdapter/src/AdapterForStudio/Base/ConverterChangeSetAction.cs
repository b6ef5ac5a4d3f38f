/*
 * Turns one change set action into the catalog object that the builder for its type creates from
 * the content. It then copies the action's name, id, deploy flag and parent id onto that object.
 */
#region

using System;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Process.ObjectBuilder;
using Prirenor.Interfaces.MetadataManager;

#endregion

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ConverterChangeSetAction : IConverterChangeSetAction
    {
        private readonly ICatalogObjectBuilderFactory _catalogObjectBuilderFactory;

        public ConverterChangeSetAction(ICatalogObjectBuilderFactory catalogObjectBuilderFactory)
        {
            _catalogObjectBuilderFactory = catalogObjectBuilderFactory;
        }

        public MetadataObjectAdapter ToCatalagObjects(ChangeSetAction changeSetAction)
        {
            // Type must be an Objects member name whose case matches exactly, or Enum.Parse
            // throws.
            var type = ((Objects) Enum.Parse(typeof (Objects), changeSetAction.Type));
            var result = _catalogObjectBuilderFactory.GetInstance(type).MapChangeSetToCatalogObject(changeSetAction.Content);
            result.CatalogName = changeSetAction.Name;
            // Id must be a valid Guid string, or the constructor throws. ParentId is parsed only
            // when present, so an empty one leaves the builder's value in place.
            result.Id = new Guid(changeSetAction.Id);
            result.DeployOnParent = changeSetAction.DeployOnParent;

            if (!string.IsNullOrEmpty(changeSetAction.ParentId))
            {
                result.ParentId = new Guid(changeSetAction.ParentId);
            }

            return result;
        }
    }
}

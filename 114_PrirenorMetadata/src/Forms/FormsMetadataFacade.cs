using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// The forms of the catalog under an object (an entity's, a task's, a form's own), each with its JSON,
    /// and the form version an entity states.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class FormsMetadataFacade : IFormsMetadataFacade
    {
        private readonly ICatalogQLClientServices _catalog;
        private readonly IMetadataSerializer _serializer;
        private readonly IMetadataManager _metadataManager;

        public FormsMetadataFacade(ICatalogQLClientServices catalog, IMetadataSerializer serializer, IMetadataManager metadataManager)
        {
            _catalog = catalog;
            _serializer = serializer;
            _metadataManager = metadataManager;
        }

        /// <summary>The catalog objects of that type under the parent, read as forms.</summary>
        public IList<Form> GetByParentId(Guid parentId, Objects type, LoadType loadType)
        {
            return _catalog.LoadByParent(type, parentId).Select(_serializer.Deserialize<Form>).ToList();
        }

        /// <summary>0 for an entity the catalog does not hold.</summary>
        public int GetFormVersion(Guid entityGuid)
        {
            return _metadataManager.GetById<Entity>(entityGuid)?.FormsVersion ?? 0;
        }
    }
}

using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Association
{
    /// <summary>
    /// Provides the service to build an association catalog in the respective relational model 
    /// </summary>
    internal interface IAssociationToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object by catalog objects to transition relational.
        /// </summary>
        /// <param name="transitionRelational">The transition relational.</param>
        /// <param name="flowElementCatalog">The flow element catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        void BuildCatalogObjectToRelational(TransitionRelational transitionRelational,
            FlowElementCatalog flowElementCatalog,
            IJsonObject jsonObject,
            Dictionary<Guid, MetaDataCatalogObject> catalogObjects);
    }
}

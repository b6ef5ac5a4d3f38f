using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.BoundaryEvent;
using Prirenor.Metadata.Adapter.Process.Common;
using System.Collections.Generic;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.Process.BoundaryEvent
{
    /// <summary>
    /// Provides the service to map a boudary event catalog in the respective relational model 
    /// </summary>
    internal interface IBoundaryEventCatalogReferenceMapper
    {
        /// <summary>
        /// Determines whether the reference is a boundary event.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="referenceName">Name of the reference.</param>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <returns></returns>
        bool IsReferenceABoundaryEvent(IJsonObject jsonObject, 
            string referenceName, 
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects);

        /// <summary>
        /// Gets the boundary reference task unique identifier.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="referenceName">Name of the reference.</param>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <returns></returns>
        Guid GetBoundaryReferenceTaskGuid(IJsonObject jsonObject, 
            string referenceName, 
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects);

        /// <summary>
        /// Gets the boundary reference transition type.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="referenceName">Name of the reference.</param>
        /// <param name="processesCatalogObjects"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">referenceName
        ///                 or</exception>
        TransitionType GetBoundaryReferenceTransitionType(IJsonObject jsonObject, 
            string referenceName,
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects);
    }
}

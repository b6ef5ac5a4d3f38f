/*
 * Pairs an object's Guid with its MetadataState, set by the constructor or through the public
 * setters.
 */
using System;

namespace Prirenor.MD.Deployment
{
    public class CatalogState
    {
        public CatalogState() { }

        public CatalogState(Guid id, MetadataState state)
        {
            ObjectId = id;
            State = state;
        }

        public Guid ObjectId { get; set; }

        public MetadataState State { get; set; }
    }
}

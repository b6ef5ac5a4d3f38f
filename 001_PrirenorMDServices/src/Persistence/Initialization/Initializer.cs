/*
 * Base class for initializers that reach metadata sources through a provider mapping each Objects
 * value to an IMetadataSource. Callers either fetch the source for one object type or gather the
 * Guids from every registered source.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence.Initialization
{
    public abstract class Initializer : IInitializer
    {
        private readonly MapObjectProvider<Objects, IMetadataSource> _metadataSourceProvider;


        internal Initializer(
            MapObjectProvider<Objects, IMetadataSource> metadataSourceProvider
        )
        {
            this._metadataSourceProvider = metadataSourceProvider;
        }

        public  IMetadataSource GetDataInitializer(Objects type)
        {
            return _metadataSourceProvider.GetInstance(type);
        }

        public List<Guid> GetAllRegisteredObjectGuids()
        {
            var allguids = new List<Guid>();

            // Ids are appended source by source with no de-duplication, so a Guid reported by two
            // sources appears twice.
            foreach (var item in _metadataSourceProvider.GetAllInstances().Values)
            {
                allguids.AddRange(item.LoadAllIds());
            }

            return allguids;
        }
    }
}

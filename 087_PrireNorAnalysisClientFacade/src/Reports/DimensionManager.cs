/*
 * Gathers dimension lists from dimension selectors held by a keyed factory and wraps them in
 * models. The all-dimensions path asks each distinct selector type once and sorts the merged list
 * by name. The sensor and system paths pick selectors by fixed keys and keep the order the
 * selectors return. Item lookups use the filter's Type as the factory key.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class DimensionManager : IDimensionManager
    {
        private readonly IDimensionItemsFactory _factory;

        public DimensionManager(IDimensionItemsFactory factory)
        {
            this._factory = factory;
        }

        public DimensionModel GetAllDimensions(int processId, PrireNor.Defs.ICredential credential)
        {
            var dimensions = new List<Dimension>();
            
            foreach (var selector in ReduceAllDimensions())
            {
                dimensions.AddRange(selector.GetDimensions(credential, processId));       
            }

            var dm = new DimensionModel();
            // OrderBy is a stable sort, so dimensions with equal names keep the order in which
            // their selectors returned them.
            dm.AddRange(dimensions.OrderBy(d => d.Name).ToList());

            return dm;
        }

        /// <summary>
        /// The factory can bind several keys to instances of the same type; grouping by runtime
        /// type and keeping the first instance means each selector class is queried once, so its
        /// dimensions are not added twice.
        /// </summary>
        private List<IDimensionSelector> ReduceAllDimensions()
        {
            return _factory.GetAllInstances().Values.GroupBy(s => s.GetType()).Where(group => group.Any()).Select(g => g.First()).ToList();
        }

        public DimensionModel GetSensorsDimensions(int processId, PrireNor.Defs.ICredential credential)
        {
            var dimensions = new List<Dimension>();
            var userDim = _factory.GetInstance("user-defined");
            var fixedDim = _factory.GetInstance("fixed");

            // User-defined dimensions come before fixed ones, and the result is not sorted.
            dimensions.AddRange(userDim.GetDimensions(credential, processId));
            dimensions.AddRange(fixedDim.GetDimensions(credential, processId));
            var dm = new DimensionModel();
            dm.AddRange(dimensions);

            return dm;
        }

        public DimensionModel GetSystemDimensions(PrireNor.Defs.ICredential credential)
        {
            var dimensions = new List<Dimension>();
            var systemDim = _factory.GetInstance("system");

            // System dimensions are requested with process id 0 rather than a caller-supplied
            // process.
            dimensions.AddRange(systemDim.GetDimensions(credential, 0));
            var dm = new DimensionModel();
            dm.AddRange(dimensions);

            return dm;
        }


        public DimensionItemModel GetItemsByDimensionId(DimensionFilter dimension, PrireNor.Defs.ICredential credential)
        {
            var model = new DimensionItemModel();

            // A null filter returns an empty model instead of throwing.
            if (dimension != null)
            {
                var items = _factory.GetInstance(dimension.Type).GetDimensionItemsByDimensionId(credential, dimension.Id);
                model.Items.AddRange(items);
            }

            return model;
        }

        public DimensionItemModel GetItemsByDimensionGuid(DimensionFilter dimension, PrireNor.Defs.ICredential credential)
        {
            var model = new DimensionItemModel();

            if (dimension != null)
            {
                var items = _factory.GetInstance(dimension.Type).GetDimensionItemsByDimensionGuid(credential, dimension.Guid);

                model.Items.AddRange(items);
            }

            return model;
        }
    }
}

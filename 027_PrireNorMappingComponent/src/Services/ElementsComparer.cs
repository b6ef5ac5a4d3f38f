/*
 * Ranks data source elements by the depth of their JSON property path, counting the dot-separated
 * segments of the name the resolver service returns for the element's field.
 */
using System;
using Prirenor.Injection.Attributes;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ElementsComparer : IElementsComparer
    {
        private IMappingFieldResolverService _dataSourceElementResolverService;
        public ElementsComparer(IMappingFieldResolverService dataSourceElementResolverService)
        {
            _dataSourceElementResolverService = dataSourceElementResolverService;
        }

        public int Compare(DataSourceElement x)
        {
            // Single-element rank used for sorting: "order.lines.price" splits into three parts
            // and ranks 3, and a name with no dots ranks 1.
            return _dataSourceElementResolverService.GetJsonCompletePropertyName(x.Field).Split(new char[] { '.' }).Length;
        }

        public int Compare(DataSourceElement x, DataSourceElement y)
        {
            var s1 = _dataSourceElementResolverService.GetJsonCompletePropertyName(x.Field);
            var s2 = _dataSourceElementResolverService.GetJsonCompletePropertyName(y.Field);
            var items1 = s1.Split(new char[] { '.' });
            var items2 = s2.Split(new char[] { '.' });
            // At equal depth an Array y makes a non-Array x rank greater, so Arrays come first.
            if (items1.Length == items2.Length && x.ElementType != y.ElementType)
                return y.ElementType == DataSourceElementType.Array ? 1 : (x.ElementType == DataSourceElementType.Array ? -1 : 0);
            // Different depths, and equal depths with equal element types, compare by segment
            // count alone, so depth 2 sorts before depth 3.
            return items1.Length.CompareTo(items2.Length);
        }
    }
}

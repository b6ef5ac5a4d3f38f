/*
 * Comparer for DataSourceElement that adds a one-argument Compare beside the two-argument
 * IComparer form.
 */
using System.Collections.Generic;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    public interface IElementsComparer : IComparer<DataSourceElement>
    {
        int Compare(DataSourceElement x);
    }
}

/*
 * Maps metadata object adapters to relational objects. Covariance lets a mapper of a derived type
 * serve as a mapper of IRelationalObject.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface IAdapterMapper<out T> where T : IRelationalObject
    {
        IEnumerable<T> BuildRelationalObjects(IEnumerable<MetadataObjectAdapter> catalogs);
    }
}

/*
 * Resolves a .NET type from a catalog object kind and an id string.
 */
using System;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    public interface IRelationalTypes
    {
        Type GetType(Prirenor.Catalog.Objects typeObject, string id);
    }
}

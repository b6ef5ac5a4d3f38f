using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    /// <summary>
    /// Factory of the ICatalogObjectBuilder instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ICatalogObjectBuilderFactory : IFactory<Objects, ICatalogObjectBuilder>
    {
    }
}

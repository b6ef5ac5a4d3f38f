using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    /// <summary>
    /// Factory of the ISpecificRelationalDataLoader instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ISpecificRelationalDataLoaderFactory : IFactory<Type, ISpecificRelationalDataLoader>
    {
    }
}

using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    /// <summary>
    /// Factory of the IQueryGenerator instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IQueryGeneratorFactory : IFactory<Type, IQueryGenerator>
    {
    }
}

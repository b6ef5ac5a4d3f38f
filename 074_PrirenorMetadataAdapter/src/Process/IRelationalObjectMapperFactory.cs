using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Factory of the IRelationalObjectMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IRelationalObjectMapperFactory : IFactory<Type, IRelationalObjectMapper>
    {
    }
}

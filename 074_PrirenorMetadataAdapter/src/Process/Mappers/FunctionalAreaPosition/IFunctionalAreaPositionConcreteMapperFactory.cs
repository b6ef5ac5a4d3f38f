using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition
{
    /// <summary>
    /// Factory of the IFuntionlaAreaPositionConcreteMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IFunctionalAreaPositionConcreteMapperFactory : IFactory<Objects, IFuntionlaAreaPositionConcreteMapper>
    {
    }
}

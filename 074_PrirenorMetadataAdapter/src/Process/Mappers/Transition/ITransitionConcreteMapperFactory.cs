using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    /// <summary>
    /// Factory of the ITransitionConcreteMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ITransitionConcreteMapperFactory : IFactory<Objects, ITransitionConcreteMapper>
    {
    }
}

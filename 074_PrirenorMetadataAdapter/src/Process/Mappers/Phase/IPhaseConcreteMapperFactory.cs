namespace Prirenor.Metadata.Adapter.Process.Mappers.Phase
{
    using Prirenor.Catalog;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using System.Collections.Generic;

    /// <summary>
    /// Factory of the IPhaseConcreteMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IPhaseConcreteMapperFactory : IFactory<Objects, IPhaseConcreteMapper>
    {
    }
}

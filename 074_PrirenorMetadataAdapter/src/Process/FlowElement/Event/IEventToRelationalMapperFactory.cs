using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    /// <summary>
    /// Factory of the IEventDefinitionToRelationalMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IEventToRelationalMapperFactory : IFactory<string, IEventDefinitionToRelationalMapper>
    {
    }
}

using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Factory of the IGatewayJsonObjectToRelationalMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IGatewayToRelationalMapperFactory : IFactory<ElementType, IGatewayJsonObjectToRelationalMapper>
    {
    }
}

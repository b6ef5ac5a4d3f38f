using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    /// <summary>
    /// Factory of the IOverwritePropertiesUtil instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IOverwritePropertiesUtilMapperFactory : IFactory<string, IOverwritePropertiesUtil>
    {
    }
}

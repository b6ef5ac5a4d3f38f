using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    /// <summary>
    /// Factory of the IActivityJsonObjectToRelationalMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IActivityToRelationalMapperFactory : IFactory<string, IActivityJsonObjectToRelationalMapper>
    {
    }
}

/*
 * Parses JSON text with fastJSON and wraps the root in a FastJsonObject. The cast throws
 * InvalidCastException when the root is not a JSON object.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using fastJSON;
namespace Prirenor.Metadata.Adapter.Process.Common.fastJson
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class FastJsonDeserializer : IJsonDeserializer
    {
        public IJsonObject Deserialize(string json)
        {
            return new FastJsonObject((Dictionary<string, object>)JSON.Parse(json));
        }

    }
}

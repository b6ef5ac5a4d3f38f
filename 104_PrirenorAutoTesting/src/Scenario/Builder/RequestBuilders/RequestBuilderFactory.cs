/*
 * Supplies the key-to-type map that lets the injection map factory, exposed as
 * IRequestBuilderFactory, hand out an IBuilder for each BuilderType.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(BuilderType), BaseType = typeof(IBuilder), MapProviderType = typeof(IRequestBuilderFactory))]
    internal class RequestBuilderFactory : Injection.MapKeys.IKeyTypeMapping<BuilderType, IBuilder>
    {
        public KeyTypeMap<BuilderType, IBuilder> GetKeyTypeMapping()
        {
            // A BuilderType with no entry here has no binding in this map.
            var items = new KeyTypeMap<BuilderType, IBuilder>();
            items.Add<SimpleRequestBuilder>(BuilderType.SimpleRequest, Bind.To<SimpleRequestBuilder>());
            items.Add<MultiActionRequestBuilder>(BuilderType.MultiActionRequest, Bind.To<MultiActionRequestBuilder>());
            items.Add<SoapRequestBuilder>(BuilderType.SoapRequest, Bind.To<SoapRequestBuilder>());
            return items;
        }
    }
}

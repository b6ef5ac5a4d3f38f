/*
 * Tells the container's map provider, resolved through ICallerFactory, which ICaller serves each
 * RequestType. REST requests go to RestCaller and SOAP requests to SoapCaller; other request types
 * get no mapping here.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.Scenario.Runner.Caller
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(RequestType),
        BaseType = typeof(ICaller), MapProviderType = typeof(ICallerFactory))]
    internal class CallerFactory : IKeyTypeMapping<RequestType, ICaller>
    {
        public KeyTypeMap<RequestType, ICaller> GetKeyTypeMapping()
        {
            var keyTypeMap = new KeyTypeMap<RequestType, ICaller>();

            keyTypeMap.Add<RestCaller>(RequestType.REST, Bind.To<RestCaller>());
            keyTypeMap.Add<SoapCaller>(RequestType.SOAP, Bind.To<SoapCaller>());

            return keyTypeMap;
        }
    }
}

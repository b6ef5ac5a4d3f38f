/*
 * Builds a Mapping from a JSON token, given whether the source is Prirenor.
 */
using PrireNor.MappingComponent.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.MappingComponent.Services
{
    public interface IFromJsonToMappingService
    {
        Mapping Load(JToken json, bool sourceIsPrirenor);
    }
}

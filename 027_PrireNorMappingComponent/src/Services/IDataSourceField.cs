/*
 * Creates element fields in two ways: from a JSON token plus a flag for a Prirenor source, or from
 * an xpath string.
 */
using Newtonsoft.Json.Linq;
using PrireNor.MappingComponent.Model;
using PrireNor.MappingComponent.Services;

namespace PrireNor.MappingComponent.Services
{
    public interface IDataSourceField
    {
        IDataSourceElementField CreateField(JToken jTokenField, bool sourceIsPrirenor);
        IDataSourceElementField CreateField(string xpathValue);
    }
}

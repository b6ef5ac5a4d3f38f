/*
 * Transforms JSON data according to a JSON mapping, with a tracer, a radNumber and a flag for
 * removing XML special characters that defaults to false; a second method adds array metadata.
 */
using Newtonsoft.Json.Linq;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    public interface IMappingTransformationService
    {
        JObject TransformJson(JObject jsonData, JObject jsonMapping, bool sourceIsPrirenor, IMappingTracer mappingTracer,string radNumber,bool shallRemoveXmlSpecialCharacters = false);

        void AddArrayMetadataToJson(JObject jsonData, JObject jsonMapping, bool sourceIsPrirenor);
    }
}

/*
 * Applies an XSL string to input JSON and returns a string, with a tracer; radNumber defaults to
 * empty and namespace removal defaults to false.
 */
using PrireNor.MappingComponent.Model;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace PrireNor.MappingComponent.Services
{
    public interface IXsltOnJsonService
    {
        string Transform(string inputJson, string xsl, bool sourceIsPrirenor, IMappingTracer mappingTracer, string radNumber = "", bool removeNameSpacesFromXml = false);
    }
}

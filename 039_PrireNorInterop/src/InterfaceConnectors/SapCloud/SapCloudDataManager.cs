using System;
using System.Xml;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using PrireNor.Interop.InterfaceConnectors.SapCloud;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.Web.Interfaces.MappingComponent;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    /// <summary>
    /// Resolved once per request. It holds only the mapping controller, so no state carries over
    /// between requests.
    /// </summary>
    [
        DefaultInterfaceImplementation(
            LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)
    ]
    internal class SapCloudDataManager : ISapCloudDataManager
    {
        readonly IMappingController _mappingController;
        public SapCloudDataManager(IMappingController mappingController)
        {
            _mappingController = mappingController;
        }


        /// <summary>
        /// Export Prirenor data to JSON based on a mapping.
        /// </summary>
        /// <param name="scope">Prirenor Scope</param>
        /// <param name="mappingGuid">Target Mapping</param>
        /// <param name="xpathContext">XPath Relative context</param>
        /// <param name="appEntityGuid">Guid of the Entity from where is reading the information</param>
        /// <returns></returns>
        public string GetJsonDataFromPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid? appEntityGuid, IMappingTracer mappingTracer)
        {
            // Validate arguments
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            // The mapping reads from this entity, so a missing value and an empty GUID are both
            // rejected before any extraction runs.
            if ((!appEntityGuid.HasValue) || appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            var response = _mappingController.ExtractFromPrirenor(scope, xpathContext, appEntityGuid.Value, mappingGuid, mappingTracer);

            //Validate response
            var jo = JObject.Parse(response);
            // An extraction that yields an empty object is replaced by a fixed envelope holding an
            // empty "input" object, not returned as "{}".
            if (jo.Count is 0)
                return "{ \"inputs\": {\"input\":{} } }";

            return response;
        }

        /// <summary>
        /// Stores a JSON data in Prirenor based on a mapping definition.
        /// </summary>
        /// <param name="targetScope">Prirenor Scope</param>
        /// <param name="mappingGuid">Mapping to apply</param>
        /// <param name="contextXpath">XPath constext where the data is loaded within Prirenor</param>
        /// <param name="inputJson">Data to map</param>
        /// <param name="appEntityGuid">Application Entity GUID</param>

        public void SetJsonDataToPrirenor(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {
            // Validate arguments
            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            if (inputJson == null)
            {
                throw new ArgumentNullException("jsonData");
            }
            _mappingController.StoreInPrirenor(targetScope, contextXpath, appEntityGuid, mappingGuid, inputJson, mappingTracer, radNumber);
        }

        public XmlNode GenerateXmlNode(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {
            string output = _mappingController.Transform(mappingGuid, inputJson, mappingTracer, radNumber);
            // DeserializeXmlNode needs the JSON to have a single root property. The first child of
            // the resulting document is that root element.
            XmlNode result = JsonConvert.DeserializeXmlNode(output).ChildNodes[0];
            return result;
        }

    }
}

/*
 * Moves data between JSON payloads and the Prirenor data model through the injected mapping
 * controller. One method extracts data as JSON, one stores JSON back, and one transforms JSON and
 * returns it as an XML node. Each call forwards its arguments to the controller, and the class
 * keeps no other state.
 */
using System;
using System.Xml;
using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Prirenor.Injection.Attributes;

using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.RPA.BluePrism;
using Prirenor.Metadata.RPA.UiPath;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Interop.Rpa
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class RpaDataManager : IRpaDataManager
    {
        private readonly IMappingController _mappingController;

        public RpaDataManager(IMappingController mappingController)
        {
            _mappingController = mappingController;
        }

        public string GetJsonDataFromPrirenor(PrireNor.PAL.IScopeable scope, Guid mappingGuid, string xpathContext, Guid? appEntityGuid, IMappingTracer mappingTracer)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }
            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }
            // A null appEntityGuid is not equal to Guid.Empty, so it passes this check, and the
            // .Value below then throws InvalidOperationException.
            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            // Extraction is never requested as a trusted mapping.
            const bool trustedMapping = false;
            string jsonData = _mappingController.ExtractFromPrirenor(scope, xpathContext, appEntityGuid.Value, mappingGuid, mappingTracer, trustedMapping, "", false);
            // JObject.Parse throws unless the extracted text is a JSON object; an object with no
            // properties, such as "{}", is replaced by a fixed payload with an empty input object.
            if (JObject.Parse(jsonData).Count == 0)
            {
                return "{ \"inputs\": {\"input\":{} } }";
            }
            return jsonData;
        }

        public void SetJsonDataToPrirenor(PrireNor.PAL.IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {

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

            // targetScope is passed on without a null check, unlike scope in the extract method.
            _mappingController.StoreInPrirenor(targetScope, contextXpath, appEntityGuid, mappingGuid, inputJson, mappingTracer, radNumber, false);
        }

        public XmlNode GenerateXmlNode(PrireNor.PAL.IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {
            string transformed = _mappingController.Transform(mappingGuid, inputJson, mappingTracer, radNumber, false, false);
            // Without a root element name, Json.NET needs the transformed JSON to have exactly one
            // top-level property, which becomes the document element.
            XmlDocument resultXml = JsonConvert.DeserializeXmlNode(transformed);
            // Returns the document's first child, the element built from that single property.
            return resultXml.ChildNodes[0];
        }
    }
}

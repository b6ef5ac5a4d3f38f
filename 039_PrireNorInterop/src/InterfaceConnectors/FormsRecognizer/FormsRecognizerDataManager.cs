using Prirenor.Injection.Attributes;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Xml;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    /// <summary>
    ///     Forms Recognizer DataManager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class FormsRecognizerDataManager : IFormsRecognizerDataManager
    {

        private readonly IMappingController _mappingController;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsRecognizerDataManager" /> class.
        /// </summary>
        /// <param name="mappingController">The mapping controller.</param>
        public FormsRecognizerDataManager(IMappingController mappingController)
        {
            _mappingController = mappingController;
        }

        #endregion

        /// <summary>
        /// return the GetJsonDataFromPrirenor 
        /// </summary>
        /// <param name="scope">Working scope</param>
        /// <param name="mappingGuid">Mapping Guid</param>
        /// <param name="xpathContext">Xpath Context</param>
        /// <param name="appEntityGuid"> Application Entity that is going to be mapped </param>
        /// <param name="mappingTracer">Mapping's Trace </param>
        public string GetJsonDataFromPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid? appEntityGuid, IMappingTracer mappingTracer)
        {
            // check scope value
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // check mappingGuid
            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            // check AppEntityGuid
            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            // appEntityGuid.Value throws when appEntityGuid is null; the check above only rejects
            // Guid.Empty.
            string jsonData = _mappingController.ExtractFromPrirenor(scope, xpathContext, appEntityGuid.Value, mappingGuid, mappingTracer);

            // A mapping that yields "{}" is replaced by an empty inputs envelope, so callers can
            // always look for inputs.input; jsonData must be valid JSON or Parse throws.
            if (JObject.Parse(jsonData).Count == 0)
            {
                // Callers read the value under the first property's inputs.input, so this shape
                // gives them an empty input object rather than a missing one.
                return "{ \"inputs\": {\"input\":{} } }";
            }

            return jsonData;
        }

        /// <summary>
        /// This method sets the data to the Prirenor.
        /// </summary>
        /// <param name="targetScope">Target scope</param>
        /// <param name="contextXpath">Context xpath name</param>
        /// <param name="appEntityGuid">Application Entity Guid</param>
        /// <param name="mappingGuid">Mapping Guid</param>
        /// <param name="inputJson">Input JSON</param>
        /// <param name="mappingTracer">Mapping's Trace</param>
        /// <param name="radNumber">Rad number</param>
        public void SetJsonDataToPrirenor(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {
            // check mappingGuid
            if (mappingGuid == Guid.Empty)
            {
                throw new ArgumentException("mappingGuid is Empty");
            }

            // check AppEntityGuid
            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            // check jsonData value
            if (inputJson == null)
            {
                throw new ArgumentNullException("jsonData");
            }

            // call the mapping controller storeInPrirenor
            _mappingController.StoreInPrirenor(targetScope, contextXpath, appEntityGuid, mappingGuid, inputJson, mappingTracer, radNumber);
        }

        /// <summary>
        /// return the GenerateXmlNode 
        /// </summary>
        /// <param name="targetScope">Working scope</param>
        /// <param name="mappingGuid">Mapping Guid</param>
        /// <param name="contextXpath">Xpath Context</param>
        /// <param name="appEntityGuid"> Application Entity that is going to be mapped </param>
        /// <param name="inputJson">Input JSON</param>
        /// <param name="mappingTracer">Mapping's Trace </param>
        /// <param name="radNumber">Rad number</param>
        public XmlNode GenerateXmlNode(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "")
        {
            // Only the first child of the XML built from the transformed JSON is returned, so the
            // transform is expected to produce a single root object.
            return JsonConvert.DeserializeXmlNode(_mappingController.Transform(mappingGuid, inputJson, mappingTracer, radNumber)).ChildNodes[0];
        }
    }
}

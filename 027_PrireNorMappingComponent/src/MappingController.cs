using PrireNor.ContextManager;
using PrireNor.MappingComponent.DataSources;
using PrireNor.MappingComponent.Model;
using PrireNor.MappingComponent.Properties;
using PrireNor.MappingComponent.Services;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.DataSources;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Util.MapInfoService;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Vision.Resources.Mapping;

namespace PrireNor.MappingComponent
{
    /// <summary>
    /// Ths class is intended to be a facade white serialization capabilities that gather
    /// Mapping tools .
    /// </summary>
    [Serializable]
    [DefaultInterfaceImplementation(LifetimeScope =LifetimeScopeType.Singleton)]
    internal class MappingController : IMappingController
    {
        private IDataSourceFactory _dataSourceFactory;
        /// <summary>
        /// Runs XSLT (advanced) mappings; visual mappings go through _mappingTransformationService
        /// instead.
        /// </summary>
        private IXsltOnJsonService _xslOnJsonService;
        private IMappingTransformationService _mappingTransformationService;
        private IMappingDataLoaderService _mappingDataLoaderService;
        private IEntityManagerFacade _entityManagerFacade;

        private readonly IEventLogService _eventLogService;
        private readonly PrireNor.Defs.Traces.ITraceStrategy<PrireNor.Defs.Traces.TracePropertiesBase> _traceStrategy;

        public MappingController(
            IDataSourceFactory dataSourceFactory, 
            IXsltOnJsonService xsltOnJsonService, 
            IMappingDataLoaderService mappingDataLoaderService, 
            IMappingTransformationService mappingTransformationService,
            IEntityManagerFacade entityManagerFacade,
            IEventLogService eventLogService
        )
        {
            this._dataSourceFactory = dataSourceFactory;
            this._xslOnJsonService = xsltOnJsonService;
            this._mappingTransformationService = mappingTransformationService;
            this._mappingDataLoaderService = mappingDataLoaderService;
            _entityManagerFacade = entityManagerFacade;
            _eventLogService = eventLogService;


            // The strategy picks a cloud or on-premise trace writer; SaveMappingToFile writes
            // mapping dumps through it.
            _traceStrategy = PrireNor.Defs.Traces.TraceStrategyBuilder.GetStrategy<
            PrireNor.Defs.Traces.CloudTraceBase<PrireNor.Defs.Traces.TracePropertiesBase>,
            PrireNor.Defs.Traces.OnPremiseTraceBase<PrireNor.Defs.Traces.TracePropertiesBase>,
            PrireNor.Defs.Traces.TracePropertiesBase>();
        }

        #region Metadata information methods
        /// <summary>
        /// Gets the mapping version.
        /// </summary>
        /// <param name="mappingGuid">Mapping unique identifier</param>
        public MappingVersion GetVersion(Guid mappingGuid)
        {
            // Mappings come from the global cache when present, so the version reflects whatever
            // copy was cached first.
            var jsonMap = LoadMappingFromStore(mappingGuid);
            var json = JObject.Parse(jsonMap);
            // A mapping with no "version" token, or with a value other than "2" or "3", is treated
            // as V1.
            var mappingVersion = MappingVersion.Version01;
            var versionToken = json.SelectToken("version") as JValue;
            if (versionToken != null)
            {
                var versionString = versionToken.Value.ToString();
                switch (versionString)
                {
                    case "2":
                        mappingVersion = MappingVersion.Version02;
                        break;
                    case "3":
                        mappingVersion = MappingVersion.Version03;
                        break;
                }
            }

            return mappingVersion;
        }
        #endregion Metadata information methods

        #region Transform methods

        /// <summary>
        /// Function to make transformations on the data structure given based on the model defined, 
        /// converting the data that comes on a data schema in Json into one Json with the structure in schema described
        /// by the mapping model indicated on mappingGUID parameter.
        /// </summary>
        /// <param name="mappingGuid">The mapping model to be used in the transformation process. This mapping most be defined within Core Collaboration Suite</param>
        /// <param name="inputJson">The input json data.</param>
        /// <param name="mappingTracer">The trace recorder.</param>
        /// <param name="radNumber">Indentifier number which is the Rad Number in the case that the mapping is a Rad Packaging one</param>
        /// <param name="shallRemoveXmlSpecialCharacters">If true, some XML reserved characters will be replace by a metadata word. Example: '\' (Slash symbol)</param>
        /// <param name="removeNameSpacesFromXml">if true, it removes the namespaces from the end result XML if the end result is an XML, if not, it does nothing</param>
        /// <returns>Output that comes after the transform is made.</returns>
        public String Transform(Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "", bool shallRemoveXmlSpecialCharacters = false, bool removeNameSpacesFromXml = false)
        {
            // These markers record how far Transform got, so the catch block can pick the matching
            // error message.
            const int LOADING_SECTION = 0;
            const int INPUT_JSON_LOAD_SECTION = 1;
            const int XSLT_SECTION = 2;
            const int VISUAL_SECTION = 3;

            var callSection = LOADING_SECTION;

            string mappingAsString;
            JObject mappingAsJson;
            JObject inputJsonData;

            bool sourceIsPrirenor;

            try
            {
                // load the mapping
                mappingAsString = LoadMappingFromStore(mappingGuid);

                // The tracer is asked first so the raw mapping text is only handed over when
                // tracing is wanted.
                if (mappingTracer.ShouldTraceOnMetadataLoadTransformation())
                {
                    mappingTracer.OnMappingMetadataLoad(mappingAsString);
                }

                mappingAsJson = JObject.Parse(mappingAsString);
                callSection = INPUT_JSON_LOAD_SECTION;

                // Serialize input json
                JsonTextReader inputJsonReader = new JsonTextReader(new StringReader(inputJson));
                // Without this, Json.NET would turn date-like strings into DateTime values and
                // re-serialize them in another format, changing the data before it is mapped.
                inputJsonReader.DateParseHandling = DateParseHandling.None; // avoid parsing of date time 
                inputJsonData = JObject.Load(inputJsonReader);

                // check if the source data source is prirenor for special data handling
                sourceIsPrirenor = SourceIsPrirenor(mappingAsJson);

                // determine what kind of transformation to do advanced or visual
                if (mappingAsJson["mapping"]["advance"] != null)
                {
                    // the mapping is XSLT so do the advanced transform
                    callSection = XSLT_SECTION;

                    var xslt = GetXslFromMappingInfo(mappingAsJson);

                    // The XSLT service receives the original input string, not the parsed object,
                    // so FixNils and the date handling above do not apply on this path.
                    var transformedJson = this._xslOnJsonService.Transform(inputJson, xslt, sourceIsPrirenor, mappingTracer, radNumber, removeNameSpacesFromXml);
                    return transformedJson;
                }
                else
                {
                    callSection = VISUAL_SECTION;
                    // TargetIsPrirenor sets this to the last data source index; GetDataSourceTitle
                    // then reads the title from that same entry.
                    int targetIndex = 0;

                    // for use properties convert true false into checked or unchecked
                    FixNils(inputJsonData);

                    // execute visual mapping for the input json
                    JObject responseJSON = this._mappingTransformationService.TransformJson(
                        inputJsonData, mappingAsJson, sourceIsPrirenor,
                        mappingTracer, radNumber, shallRemoveXmlSpecialCharacters);

                    // the strongly typed prirenor datasources and the mapped datasource added by the mapping
                    // json response does not provide conteiner nodes for the arrays and lists
                    // the output json must be decorated with the arrays and list as well we the table name
                    _mappingTransformationService.AddArrayMetadataToJson(responseJSON, mappingAsJson, sourceIsPrirenor);

                    // convert the conversion into a table if the target name is prirenor
                    // cause prirenor data sources works with tables names
                    if (!TargetIsPrirenor(mappingAsJson, ref targetIndex))
                    {
                        // For a non-Prirenor target the output is wrapped in one root property
                        // named after the target's title, e.g. {"a":1} with title "T" becomes
                        // {"T":{"a":1}}.
                        string dataSourceTitle = GetDataSourceTitle(mappingAsJson, targetIndex);
                        responseJSON = ConvertResponseWithTableRootNode(responseJSON, dataSourceTitle);
                    }

                    return RecoverXmlEncodedTags(responseJSON.ToString());
                }
            }
            catch (Exception e)
            {
                // Any failure is logged in full, then rethrown as an ApplicationException carrying
                // only the section's resource message, so the original exception does not reach
                // the caller.
                _eventLogService.WriteErrorInEventLog(e.ToString());
                string errorMessage = String.Empty;
                switch (callSection)
                {
                    case LOADING_SECTION:
                        errorMessage = TxtRsrc.CannotLoadMappingError;
                        break;
                    case INPUT_JSON_LOAD_SECTION:
                        errorMessage = TxtRsrc.InputJsonParsingError;
                        break;
                    case XSLT_SECTION:
                        errorMessage = TxtRsrc.CannotMakeAdvanceTransformation;
                        break;
                    case VISUAL_SECTION:
                        errorMessage = TxtRsrc.CannotMakeVisualTransformation;
                        break;
                }

                mappingTracer.OnMappingError(errorMessage);

                throw new ApplicationException(errorMessage);
            }
        }
        #endregion Transform methods

        #region Extract And Store methods
        /// <summary>
        /// Method that extract one input json data structure from Prirenor using the mapping indicated and the Prirenor source indicated on mapping.
        /// </summary>
        /// <param name="extractionContextScope">The context scope for extraction from Prirenor.</param>
        /// <param name="contextXpath">The XPath for the entity in words belonging to the future xml</param>
        /// <param name="appEntityGuid">The application entity unique identifier for the mapping</param>
        /// <param name="mappingGuid">The mapping model to be used in the extraction done. This mapping must be defined within Core Collaboration Suite</param>
        /// <param name="mappingTracer">Transformation tracer.</param>
        /// <param name="handleBooleanAsByte">if set to <c>true</c> retrieves boolean properties as byte otherwise as boolean. </param>
        /// <param name="radNumber">Rad Identification Number: this is specific for the Rad Packaging Ecosystem</param>
        /// <param name="removeNameSpacesFromXml">if true, it removes the namespaces from the end result XML if the end result is an XML, if not, it does nothing</param>
        /// <returns>Output json that comes after the extraction and transform is made.</returns>
        public String ExtractFromPrirenor(IScopeable extractionContextScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer, bool handleBooleanAsByte, string radNumber = "", bool removeNameSpacesFromXml = false)
        {
            if (extractionContextScope == null) { throw new ArgumentNullException("extractionContextScope"); }
            // An empty GUID is rejected here, before any cache lookup or schema load is attempted.
            if (mappingGuid == Guid.Empty) { throw new ArgumentNullException("mappingGuid"); }
            
            // The schema of the mapping's first (source) data source decides which parts of the
            // model are extracted.
            var mappingXsd = this.GetDataSourceSchema(mappingGuid);

            IDataSource dataSource = _dataSourceFactory.GetInstance(DataSourceTypes.PrirenorModel);
            var extractedXml = dataSource.ExtractByXsd(extractionContextScope, contextXpath, appEntityGuid, mappingXsd, handleBooleanAsByte);

            // Special character replacement is always off on this path, because the input was just
            // produced as XML by the model extraction.
            var transformedJson = this.Transform(mappingGuid, extractedXml, mappingTracer, radNumber, shallRemoveXmlSpecialCharacters: false, removeNameSpacesFromXml: removeNameSpacesFromXml);

            return transformedJson;
        }

        /// <summary>
        /// The IMappingController form without handleBooleanAsByte: booleans are retrieved as boolean.
        /// </summary>
        public String ExtractFromPrirenor(IScopeable extractionContextScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer, string radNumber = "", bool removeNameSpacesFromXml = false)
        {
            return this.ExtractFromPrirenor(extractionContextScope, contextXpath, appEntityGuid, mappingGuid, mappingTracer, false, radNumber, removeNameSpacesFromXml);
        }

        /// <summary>
        /// Store data from a jsonIntput string on a Prirenor datasource taking as base the mapping provided.
        /// </summary>
        /// <param name="targetScope">The context scope for loading into Prirenor</param>
        /// <param name="contextXpath">The XPath for the entity in words belonging to the future xml</param>
        /// <param name="appEntityGuid">The application entity unique identifier for the mapping</param>
        /// <param name="mappingGuid">The mapping model to be used in the storage ope. This mapping must be defined within Core Collaboration Suite</param>
        /// <param name="inputJson">The input json data to transform and store.</param>
        /// <param name="mappingTracer">Transformation tracer.</param>
        /// <param name="radNumber">Indentifier number which is the Rad Number in the case that the mapping is a Rad Packaging one</param>
        /// <param name="shallRemoveXmlSpecialCharacters">If true, some XML reserved characters will be replace by a metadata word. Example: '\' (Slash symbol)</param>
        public void StoreInPrirenor(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "", bool shallRemoveXmlSpecialCharacters = false)
        {
            string transformedJson = Transform(mappingGuid, inputJson, mappingTracer, radNumber, shallRemoveXmlSpecialCharacters, false);

            // An empty result or a bare "{}" means nothing to store, so the data source is never
            // called.
            if (!String.IsNullOrEmpty(transformedJson) && !transformedJson.Trim().Equals("{}"))
            {
                // From V3 on, a result that lacks a property named after the context entity is
                // wrapped in one, e.g. {"x":1} for entity "Order" becomes { "Order":{"x":1} }.
                if (!String.IsNullOrEmpty(contextXpath) && GetVersion(mappingGuid) >= MappingVersion.Version03)
                {
                    var entity = _entityManagerFacade.GetEntityFromPath(contextXpath, appEntityGuid);
                    var response = Newtonsoft.Json.Linq.JObject.Parse(transformedJson);
                    if (response[entity.Name] == null)
                    {
                        transformedJson = string.Format("{{ \"{0}\":{1} }}", entity.Name, transformedJson);
                    }
                }

                // DeserializeXmlNode needs a single root object; if the JSON cannot produce one,
                // the application name from the target scope is used as the root.
                if (!this.ValidJson(transformedJson))
                {
                    // entity does not provide root element, use scope app
                    transformedJson = string.Format("{{ \"{0}\":{1} }}", ((ScopeDefinition)targetScope.Definition).getApplication(), transformedJson);
                }

                // The fix-ups below depend on this document order: file nodes first, then
                // RemoveRelation_ and RemoveRelationWithChildren_ markers.
                XmlDocument valuesForEntity = JsonConvert.DeserializeXmlNode(transformedJson);
                FixFileNodes(valuesForEntity);
                FixRemoveNodes(valuesForEntity);
                FixRemoveWithChildrenNodes(valuesForEntity);
                this._dataSourceFactory.GetInstance(DataSourceTypes.PrirenorModel).StoreByXsd(targetScope, contextXpath, appEntityGuid, valuesForEntity.OuterXml);
            }
        }

        /// <summary>
        /// Returns false when no property holds an object value, or when Json.NET cannot turn the
        /// JSON into XML; other exception types still propagate.
        /// </summary>
        private bool ValidJson(string jsonToValid)
        {
            try
            {
                //Cannot convert an array into an XML unless it has a root element, so it validates jsons' structure using a regular expression.
                Regex rx = new Regex("(:{)|(: {)|(:\n{)|(: \n{)", RegexOptions.IgnoreCase);
                if (rx.Matches(jsonToValid).Count == 0)
                {
                    return false;
                }

                JsonConvert.DeserializeXmlNode(jsonToValid);
                return true;
            }
            catch (JsonSerializationException)
            {
                return false;
            }
        }

        private FixNilResult FixNils(JToken jdata)
        {
            var removeActualObject = false;

            // setups for access to object or array
            var directToObject = jdata as JObject;
            var jarray = jdata as JArray;

            // recursively on object properties
            if (directToObject != null)
            {
                for (int i = 0; i < directToObject.Count; i++)
                {
                    // nil can bee seen as a property of the actual object
                    var currentProperty = directToObject.Properties().ElementAt(i);

                    // Scanning stops at "@nil", so properties after it in the same object are not
                    // visited.
                    if (currentProperty.Name.Equals("@nil"))
                    {
                        removeActualObject = true;
                        break;
                    }

                    var action = FixNils(currentProperty.Value);
                    if (action == FixNilResult.Remove)
                    {
                        // The property is kept with a null value, so the key still reaches the
                        // mapping.
                        currentProperty.Value = null;
                    }
                }

                if (removeActualObject)
                {
                    return FixNilResult.Remove;
                }
            }

            // recursively on array elements
            if (jarray != null)
            {
                for (int i = 0; i < jarray.Count; i++)
                {
                    var current = jarray.ElementAt(i);
                    var action = FixNils(current);

                    if (action == FixNilResult.Remove)
                    {
                        // A null placeholder is inserted first so the array keeps its length and
                        // index i still points at the next element.
                        current.AddBeforeSelf(null);
                        current.Remove();
                    }
                }
            }

            return FixNilResult.NoAction;
        }

        /// <summary>
        /// Any element that has a "fileName" child next to a "data" sibling has all its content,
        /// and its attributes, replaced by a single File element, e.g.
        /// &lt;a&gt;&lt;data&gt;X&lt;/data&gt;&lt;fileName&gt;f&lt;/fileName&gt;&lt;/a&gt; becomes
        /// &lt;a&gt;&lt;File fileName="f"&gt;X&lt;/File&gt;&lt;/a&gt;.
        /// </summary>
        private void FixFileNodes(XmlDocument xml)
        {
            string xpathString = "descendant-or-self::fileName";

            // LastChild is used so that a leading XML declaration, when present, is not the search
            // root.
            XmlNodeList nodesFileName = xml.LastChild.SelectNodes(xpathString);

            List<PrirenorFileNodeVO> ListPrirenorFileNode = new List<PrirenorFileNodeVO>();

            foreach (XmlNode fileNameNode in nodesFileName)
            {
                if ((fileNameNode.PreviousSibling != null && fileNameNode.PreviousSibling.Name.Equals("data"))
                    || (fileNameNode.NextSibling != null && fileNameNode.NextSibling.Name.Equals("data")))
                {
                    XmlNode oldNodeParent = fileNameNode.ParentNode;
                    // The preceding sibling wins when both adjacent siblings are named "data".
                    XmlNode oldNodeData = GetDataNode(fileNameNode);

                    XmlNode newNodeChild = xml.CreateElement("File");
                    XmlAttribute att = xml.CreateAttribute("fileName");
                    att.Value = fileNameNode.InnerText;

                    newNodeChild.Attributes.Append(att);
                    newNodeChild.InnerText = oldNodeData.InnerText;

                    PrirenorFileNodeVO PrirenorFileNodeVO = new PrirenorFileNodeVO();

                    PrirenorFileNodeVO.PrirenorFileNode = oldNodeParent;
                    PrirenorFileNodeVO.NewChildNode = newNodeChild;

                    ListPrirenorFileNode.Add(PrirenorFileNodeVO);
                }

            }

            // Changes are applied after the scan so the node list being iterated is not altered
            // while it is read.
            foreach (PrirenorFileNodeVO b in ListPrirenorFileNode)
            {
                b.PrirenorFileNode.RemoveAll();
                b.PrirenorFileNode.AppendChild(b.NewChildNode);
            }


        }

        /// <summary>
        /// Each RemoveRelation_ element is replaced by a plain RemoveRelation element that keeps
        /// only its xpath attribute; an element without that attribute throws.
        /// </summary>
        private void FixRemoveNodes(XmlDocument xml)
        {
            string xpathString = "descendant-or-self::*[starts-with(name(),'RemoveRelation_')]";

            XmlNodeList removeNodes = xml.LastChild.SelectNodes(xpathString);

            List<XmlNode> ListPrirenorFileNode = new List<XmlNode>();

            foreach (XmlNode node in removeNodes)
            {
                XmlNode newNodeChild = xml.CreateElement("RemoveRelation");
                XmlAttribute att = xml.CreateAttribute("xpath");
                att.Value = node.Attributes["xpath"].Value;
                newNodeChild.Attributes.Append(att);
                // The new node goes in at the same position, so sibling order is kept once the old
                // node is removed.
                node.ParentNode.InsertBefore(newNodeChild, node);
                ListPrirenorFileNode.Add(node);
            }

            foreach (XmlNode node in ListPrirenorFileNode)
            {
                node.ParentNode.RemoveChild(node);
            }
        }


        /// <summary>
        /// Works like FixRemoveNodes. It runs afterwards, and "RemoveRelationWithChildren_" does
        /// not start with "RemoveRelation_", so neither pass matches the other's nodes.
        /// </summary>
        private void FixRemoveWithChildrenNodes(XmlDocument xml)
        {
            string xpathString = "descendant-or-self::*[starts-with(name(),'RemoveRelationWithChildren_')]";

            XmlNodeList removeNodes = xml.LastChild.SelectNodes(xpathString);

            List<XmlNode> ListPrirenorFileNode = new List<XmlNode>();

            foreach (XmlNode node in removeNodes)
            {
                XmlNode newNodeChild = xml.CreateElement("RemoveRelationWithChildren");
                XmlAttribute att = xml.CreateAttribute("xpath");
                att.Value = node.Attributes["xpath"].Value;
                newNodeChild.Attributes.Append(att);
                node.ParentNode.InsertBefore(newNodeChild, node);
                ListPrirenorFileNode.Add(node);
            }

            foreach (XmlNode node in ListPrirenorFileNode)
            {
                node.ParentNode.RemoveChild(node);
            }
        }

        /// <summary>
        /// Assumes the caller has already checked that one adjacent sibling is named "data".
        /// </summary>
        private static XmlNode GetDataNode(XmlNode fileNameNode)
        {
            XmlNode node;
            if (fileNameNode.PreviousSibling != null && fileNameNode.PreviousSibling.Name.Equals("data"))
            {
                node = fileNameNode.PreviousSibling;
            }
            else
            {
                node = fileNameNode.NextSibling;
            }

            return node;
        }

        /// <summary>
        /// Method that combines print, extract from Prirenor and store in Prirenor scopes.
        /// </summary>
        /// <param name="extractionScope">The context scope for extraction from Prirenor.</param>
        /// <param name="targetScope">The context scope for loading into Prirenor.</param>
        /// <param name="contextXpath">The XPath for the entity in words belonging to the future xml.</param>
        /// <param name="appEntityGuid">The application entity unique identifier for the mapping.</param>
        /// <param name="mappingGuid">The mapping model to be used in the print, extraction and storage operations. This mapping must be defined within Core Collaboration Suite.</param>
        /// <param name="mappingTracer">Transformation tracer.</param>
        /// <param name="handleBooleanAsByte">if set to <c>true</c> retrieves boolean properties as byte otherwise as boolean. </param>
        public void ExtractAndStoreInPrirenor(IScopeable extractionScope, IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer, bool handleBooleanAsByte)
        {            
            // The same mapping is used for both the extraction and the store step.
            var extractedJson = this.ExtractFromPrirenor(extractionScope, contextXpath, appEntityGuid, mappingGuid, mappingTracer, handleBooleanAsByte,"",false);
            this.StoreInPrirenor(targetScope, contextXpath, appEntityGuid, mappingGuid, extractedJson, mappingTracer);
        }

        /// <summary>
        /// The IMappingController form without handleBooleanAsByte: booleans are retrieved as boolean.
        /// </summary>
        public void ExtractAndStoreInPrirenor(IScopeable extractionScope, IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer)
        {
            this.ExtractAndStoreInPrirenor(extractionScope, targetScope, contextXpath, appEntityGuid, mappingGuid, mappingTracer, false);
        }

        #endregion //Extract and Store methods

        #region XML Schema methods
        /// <summary>
        /// Function wich returns the XML schema corresponding to the data source
        /// defined in the mapping passed by GUID
        /// </summary>
        /// <param name="mappingGuid">The mapping GUID</param>
        /// <returns>The data source xml schema</returns>
        public string GetDataSourceSchema(Guid mappingGuid)
        {
            // Always the schema of the first data source, index 0.
            string jsonMap = LoadMappingFromStore(mappingGuid);
            return GetDataSourceSchemaForSource(jsonMap);
        }

        /// <summary>
        /// Saves a mapping from the data provider to the follow file path
        /// </summary>
        /// <param name="mappingGuid">The mapping unique identification</param>
        /// <param name="fileName">The file name</param>
        public void SaveMappingToFile(Guid mappingGuid, string fileName)
        {
            var strMapping = LoadMappingFromStore(mappingGuid);
            // The mapping JSON is written through the trace strategy into the project's Temp
            // folder, named with the given file name and a json extension.
            _traceStrategy.Trace(new PrireNor.Defs.Traces.TracePropertiesBase()
            {
                Extension = "json",
                FileName = fileName,
                Category = Prirenor.Trace.PrirenorTraceCategory.Connectors.ToString("G"),
                FilePath = () => Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Temporary)
            },
            strMapping);

        }
        #endregion XML Schema methods

        #region Private Functions
        /// <summary>
        /// Only &amp;lt; and &amp;gt; are turned back into angle brackets; other entities such as
        /// &amp;amp; are left as they are.
        /// </summary>
        private string RecoverXmlEncodedTags(String jsonString)
        {
            jsonString = jsonString.Replace("&lt;", "<");
            jsonString = jsonString.Replace("&gt;", ">");
            return jsonString;
        }

        private string GetDataSourceTitle(JObject json, int index)
        {
            return json["mapping"]["datasources"][index]["title"].ToString();
        }

        private bool SourceIsPrirenor(JObject json)
        {
            // The source is always data source index 0; a missing "type" throws a
            // NullReferenceException.
            if (json["mapping"]["datasources"][0]["type"].ToString() == DataSourceTypes.PrirenorModel.ToString())
                return true;

            return false;
        }

        /// <summary>
        /// The target is always the last data source; when there is exactly one entry, source and
        /// target are the same.
        /// </summary>
        private bool TargetIsPrirenor(JObject json, ref int targetIndex)
        {
            if (json["mapping"]["datasources"] is JArray dataSources)
            {
                targetIndex = dataSources.Count - 1;

                if (dataSources[targetIndex]["type"].ToString() == DataSourceTypes.PrirenorModel.ToString())
                    return true;
            }

            return false;
        }

        private JObject ConvertResponseWithTableRootNode(JObject responseJSON, string rootName)
        {
            JObject resultObject = new JObject(new JProperty(rootName, responseJSON));
            return resultObject;
        }

        /// <summary>
        /// Function wich returns the Xml schema corresponding to the data source
        /// defined in the mapping passed by the json map argument.
        /// </summary>
        /// <param name="jsonMap">The transformation mapping in json</param>
        /// <returns>The data source xml schema</returns>
        private string GetDataSourceSchemaForSource(string jsonMap)
        {
            JObject json = JObject.Parse(jsonMap);
            return GetXsdFromMapping(json, 0);
        }
        /// <summary>
        /// Return the Xslt that will be passed to the transform function
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private String GetXslFromMappingInfo(JObject json)
        {
            // The XSLT is stored as Base64 of UTF-16 (Encoding.Unicode) text, so decoding with
            // another encoding would produce garbage.
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(json["mapping"]["advance"]["xsl"]["value"].ToString());
            String xslt = System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);

            // Matches prefixed paths such as select="ns:x" or select="$v/ns:x" so the prefix can
            // be removed; test attributes are handled by r2 the same way.
            Regex r = new Regex("select=\"\\$?\\w+\\/?\\w+:\\w+\"");
            Regex r2 = new Regex("test=\"\\$?\\w+\\/?\\w+:\\w+\"");

            foreach (Match m in r.Matches(xslt))
            {
                // Replace changes every occurrence of the matched text, so a repeated match is
                // harmless.
                xslt = xslt.Replace(m.Value, ReplaceSelectSectionOnXslt(m, "select"));
            }
            foreach (Match m in r2.Matches(xslt))
            {
                xslt = xslt.Replace(m.Value, ReplaceSelectSectionOnXslt(m, "test"));
            }

            return xslt;
        }
        /// <summary>
        /// Method to repalce the select value of the select element within the xslt map
        /// </summary>
        /// <param name="xsltElementMatch"></param>
        /// <param name="xsltElement"></param>
        /// <returns></returns>
        private string ReplaceSelectSectionOnXslt(Match xsltElementMatch, string xsltElement)
        {
            // Takes the text between the quotes, e.g. select="$v/ns:x" gives $v/ns:x.
            string selectValue = xsltElementMatch.Value.Substring(xsltElementMatch.Value.IndexOf('\"') + 1);
            selectValue = selectValue.Substring(0, selectValue.Length - 1);

            string[] internalSelect = selectValue.Split(':');

            if (xsltElementMatch.Value.Contains("$"))
            {
                // With a variable, the prefix segment is dropped but the variable is kept: $v/ns:x
                // becomes $v/x. For ns:x the result is just x.
                string mappingPropertyName = internalSelect[0].Substring(0, internalSelect[0].IndexOf("/"));
                return String.Format("{0}=\"{1}/{2}\"", xsltElement, mappingPropertyName, internalSelect[1]);
            }
            else
            {
                return String.Format("{0}=\"{1}\"", xsltElement, internalSelect[1]);
            }
        }
        /// <summary>
        /// Function wich returns the Xml schema corresponding to the data source
        /// defined in the mapping passed as first argument json. For the data source 
        /// to check should be indexed as second argument dataSource.
        /// </summary>
        /// <param name="json">The transformation mapping in json.</param>
        /// <param name="dataSource">The data source index (it means, the position in the data source array on the mapping).</param>
        /// <returns>The data source xml schema.</returns>
        private string GetXsdFromMapping(JObject json, int dataSource)
        {
            string mappingXsd = null;

            mappingXsd = json["mapping"]["datasources"][dataSource]["xsd"].ToString();

            // A data source with an empty xsd yields an empty schema instead of a decoding error.
            if (String.IsNullOrEmpty(mappingXsd))
            { return String.Empty; }

            byte[] encodedDataAsBytes = System.Convert.FromBase64String(mappingXsd);

            return System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
        }

        /// <summary>
        /// Function that load the mapping object from the mapping GUID
        /// </summary>
        /// <param name="mappingGuid">THe mapping guid to load from database</param>
        /// <returns></returns>
        private string LoadMappingFromStore(Guid mappingGuid)
        {
            string jsonMap = String.Empty;

            // The cache has no expiry or invalidation here, so an edited mapping is not picked up
            // while the cached entry exists.
            PrireNor.Cache.CCacheItem item = PrireNor.Cache.CCacheManager.GlobalCache.GetItem("MAPPINGJSO", mappingGuid.ToString());

            if (item.Value == null)
            {
                jsonMap = this._mappingDataLoaderService.LoadMapping(mappingGuid);
                // The loaded mapping is added under the same "MAPPINGJSO" region and GUID key used
                // for the lookup.
                PrireNor.Cache.CCacheManager.GlobalCache.Add("MAPPINGJSO", mappingGuid.ToString(), jsonMap);
            }
            else
            {
                jsonMap = item.Value.ToString();
            }

            return jsonMap;
        }
        #endregion
    }

    /// <summary>
    /// Clas representing xml file for the Store 
    /// purpose
    /// </summary>
    class PrirenorFileNodeVO
    {
        public XmlNode PrirenorFileNode { get; set; }
        public XmlNode NewChildNode { get; set; }
    }
}

/*
 * Converts between stored mapping XML (a document holding a Layout element, a Functions list and a
 * Links element with Map children) and a MessageXMLMappingVO, and checks the result. ParseXML
 * loads the text, resolves the context entity, message definition and workflow id through the
 * persistence manager, reads the direction flags, layout and functions, and turns each Map element
 * into a Mapping of two typed fields. GenerateXML writes the same shape back out, so its output
 * can be read again by ParseXML. A static dictionary keyed by task message id and guarded by one
 * lock shares parsed mappings across all instances. Name mismatches and integrity problems are
 * added as Error entries to the AdviseDictionary given to the constructor.
 */
using System;
using Prirenor.UtilCommon;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PrireNor.PL.PersistenceEngine;


using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;


using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using System.Xml.XPath;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.Commons
{
    public class XMLMappingParser
    {
        /// <summary>
        /// Separates a field reference such as "p:Case.amount" into its prefix and the rest.
        /// </summary>
        private char[] delimiter = { ':' };
        IPersistenceManager _persistenceManager;
        /// <summary>
        /// Holds the last mapping built by ParseXML on this instance.
        /// </summary>
        MessageXMLMappingVO _xmlMappingVO;
        SOAXPathParserWithScopes xPathParser;
        AdviseDictionary _errorList;
        /// <summary>
        /// Shared by every instance and created on the first cached call; nothing here removes
        /// entries, so a stored id keeps its first result.
        /// </summary>
        static Dictionary<int, MessageXMLMappingVO> _cacheXmlMapping;
        /// <summary>
        /// Guards both the lazy creation of the cache and every read and write to it.
        /// </summary>
        static readonly object _cacheLock = new object();

        /// <summary>
        /// The persistence manager is used for entity and definition loads, workflow lookup and
        /// XPath scope parsing; the error list receives every setError call.
        /// </summary>
        public XMLMappingParser(IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            this._persistenceManager = persistenceManager;
            this.xPathParser = new SOAXPathParserWithScopes();
            this._errorList = errorList;
        }
        /// <summary>
        /// Leaves the persistence manager and error list null, which is enough for GenerateXML;
        /// ParseXML loads the context entity through the persistence manager and so needs the other
        /// constructor.
        /// </summary>
        public XMLMappingParser()
        {
            this.xPathParser = new SOAXPathParserWithScopes();
        }

        /// <summary>
        /// A cache hit returns the stored object without reading xml. On a miss the result is
        /// stored only when SaveCache is true. If another caller stored the same id in between,
        /// its entry is kept and returned.
        /// </summary>
        public MessageXMLMappingVO ParseXML(MessageTaskDef taskMessageDef, string xml, bool SaveCache)
        {
            // The lock only covers the lookup and lazy creation; parsing runs outside it, so two
            // callers that miss on the same id can both parse before one of them stores.
            lock (_cacheLock)
            {
            if (_cacheXmlMapping != null)
            {
                if (_cacheXmlMapping.ContainsKey(taskMessageDef.Id))
                {
                    return _cacheXmlMapping[taskMessageDef.Id];
                }
            }
            else 
            {
                _cacheXmlMapping = new Dictionary<int, MessageXMLMappingVO>();
            }
            }
            // With SaveCache false the result is built fresh and the cache is left unchanged.
            MessageXMLMappingVO parsedMapping = this.ParseXML(taskMessageDef, xml);
            if (SaveCache)
            {
                lock (_cacheLock)
                {
                    if (_cacheXmlMapping.ContainsKey(taskMessageDef.Id))
                    {
                        return _cacheXmlMapping[taskMessageDef.Id];
                    }
                    _cacheXmlMapping.Add(taskMessageDef.Id, parsedMapping);
                }
            }
            return parsedMapping;
        }

        public MessageXMLMappingVO ParseXML(MessageTaskDef taskMessageDef, string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources that the text refers to.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            Entity contextEntity = null;
            MessageDefinition messageDef = null;
            int idWorkflow = 0;
            int idContextEntity = 0;
            {
                // The context entity is loaded first because its Id is passed on as
                // idContextEntity; GetIdWorkFlow throws for element types other than Task or
                // Transition.
                contextEntity = GetContextEntity(taskMessageDef);
                messageDef = GetMessageDef(taskMessageDef);
                idWorkflow = GetIdWorkFlow(taskMessageDef);
                idContextEntity = contextEntity.Id;
            }

            // Both flags come from the first Links element; GetDirection fails if that element or
            // the attribute is missing.
            bool isFromPrireNor = GetDirection(doc, "fromPrireNor");
            bool isToPrireNor = GetDirection(doc, "toPrireNor");
            var layout = GetLayout(doc);
            List<Functions> functions = this.GetFunctions(doc);
            // isFromPrireNor decides which side of each Map is read as a case field and which as a
            // message field.
            var mappings = this.GetMappings(doc, isFromPrireNor, idContextEntity, idWorkflow, contextEntity, messageDef);
            _xmlMappingVO = new MessageXMLMappingVO(isFromPrireNor, isToPrireNor, mappings, layout, contextEntity, messageDef, functions);
            return _xmlMappingVO;
        }

        /// <summary>
        /// Writes the layout that GetLayout reads and then a Mapping element with Functions and
        /// Links. Names and field values are escaped as XML text before they are inserted.
        /// </summary>
        public string GenerateXML(MessageXMLMappingVO xmlMapping)
        {
            StringBuilder serialize = new StringBuilder();
            serialize.Append("<doc>");

            // Layout is the OuterXml string kept by GetLayout, appended unescaped so the Layout
            // element comes back unchanged.
            serialize.Append(xmlMapping.Layout);
            serialize.Append("<Mapping>");
            // An empty list is written as <Functions/>, which GetFunctions reads as having no
            // children.
            if (xmlMapping.Functions.Count > 0)
            {
                serialize.Append("<Functions>");
                foreach (Functions function in xmlMapping.Functions)
                {
                    serialize.Append(String.Format("<Function name=\"{0}\" id=\"{1}\" />", EscapeXml(function.Name), function.Id));
                }
                serialize.Append("</Functions>");
            }
            else
                serialize.Append("<Functions/>");

            // Exactly "True" is written because GetDirection compares the attribute with "True"
            // case-sensitively.
            string isFromPrireNor = xmlMapping.IsFromPrireNor ? "True" : "False";
            string isToPrireNor = xmlMapping.IsToPrireNor ? "True" : "False";

            serialize.Append(String.Format("<Links fromPrireNor=\"{0}\" toPrireNor=\"{1}\">", isFromPrireNor, isToPrireNor));
            foreach (Mapping map in xmlMapping.Mappings)
            {
                string fromMap = string.Empty;
                string toMap = string.Empty;
                // A field of none of the three handled types leaves fromMap empty, so fromField=""
                // is written.
                if (map.FromField is MapPrireNorField)
                {
                    MapPrireNorField field = (MapPrireNorField)map.FromField;
                    String strxPath = xPathParser.ToAString(field.XPath);
                    // Ocurrence of Case
                    if (strxPath.Equals("idCase"))
                    {
                        // "idCase" is written with no prefix or PV; GetMapData reads a value with
                        // no ':' as a bare XPath with empty prefix and PVName.
                        fromMap = strxPath;
                    } //Another mapping
                    else
                    {
                        // Example: prefix "p", PV "Case", XPath "amount" gives "p:Case.amount",
                        // which GetMapData splits back at ':' and then at the first '.'.
                        fromMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.PV) + "." + EscapeXml(strxPath);
                    }
                }
                else if (map.FromField is MapMessageField)
                {
                    MapMessageField field = (MapMessageField)map.FromField;
                    // Same prefix:PV.property shape as a case field, using the message PV name and
                    // property name.
                    fromMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.PvName) + "." + EscapeXml(field.PropertyName);
                }
                else if (map.FromField is MapFunctionField)
                {
                    MapFunctionField field = (MapFunctionField)map.FromField;
                    // A quoted literal such as "\"abc\"" is written as &quot;abc&quot;, so the
                    // quotes survive as entity text in the attribute instead of closing it early.
                    // The closing quote and fromId are appended here. The Format call that follows
                    // supplies the quote after the id, giving fromField="p:x" fromId="7".
                    fromMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.OutFunction) + "\" fromId=\"" + field.Id;
                }

                if (map.ToField is MapPrireNorField)
                {
                    MapPrireNorField field = (MapPrireNorField)map.ToField;
                    string strxPath = xPathParser.ToAString(field.XPath);
                    // Ocurrence of Case
                    if (strxPath.Equals("idCase"))
                    {
                        toMap = strxPath;
                    } //Another mapping
                    else
                    {
                        toMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.PV) + "." + EscapeXml(strxPath);
                    }
                }
                else if (map.ToField is MapMessageField)
                {
                    MapMessageField field = (MapMessageField)map.ToField;
                    toMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.PvName) + "." + EscapeXml(field.PropertyName);
                }
                else if (map.ToField is MapFunctionField)
                {
                    MapFunctionField field = (MapFunctionField)map.ToField;
                    // Same construction as on the from side, so the closing quote after the id
                    // comes from the Format call and a toId attribute is produced.
                    toMap = EscapeXml(field.Prefix) + ":" + EscapeXml(field.OutFunction) + "\" toId=\"" + field.Id;
                }

                // One Map element is written per Mapping, in list order.
                serialize.Append(String.Format("<Map fromField=\"{0}\" toField=\"{1}\"/>", fromMap, toMap));
            }
            serialize.Append("</Links>");
            serialize.Append("</Mapping>");
            serialize.Append("</doc>");
            return serialize.ToString();
        }

        private Entity GetContextEntity(MessageTaskDef taskMessageDef)
        {
            return _persistenceManager.Load<Entity>(taskMessageDef.ContextEntity.Id);
        }
        public MessageDefinition GetMessageDef(MessageTaskDef taskMessageDef)
        {
            return _persistenceManager.Load<MessageDefinition>(taskMessageDef.MessageDef.Id);
        }
        /// <summary>
        /// Finds the workflow by taking the first Task or Transition whose idMessageTaskDef equals
        /// this task message id; the filter is a formatted string built from the integer id.
        /// </summary>
        private int GetIdWorkFlow(MessageTaskDef taskMessageDef)
        {
            int idWorkflow = 0;
            int intElementType = taskMessageDef.ElementType;
            int taskMessageDefId = taskMessageDef.Id;
            //Task Msg
            if (intElementType == (int)TaskMessageDefType.Task)
            {
                var task = _persistenceManager.Query<Task>(string.Format("idMessageTaskDef = {0}", taskMessageDefId))[0];
                idWorkflow = task.Workflow.Id;
            }
            else if (intElementType == (int)TaskMessageDefType.Transition)
            {
                var transition = _persistenceManager.Query<Transition>(string.Format("idMessageTaskDef = {0}", taskMessageDefId))[0];
                idWorkflow = transition.Workflow.Id;
            }
            else
            {
                // Element types other than Task and Transition are rejected with a plain
                // Exception, which stops ParseXML.
                throw new Exception("type not supported...");
            }
            return idWorkflow;
        }

        #region Mapping Methods

        /// <summary>
        /// FromField and ToField from a mappping, can be one of these types:
        /// 1)IMapField: Functions 
        /// 2)MapPrireNorField: Case fields,example:case.field , case.entity.field
        /// 3)MapMessageField: Message elements, example: Message1.elemnt
        /// </summary>
        /// <param name="doc">Xll doc</param>
        /// <param name="isFromPrireNor">Map to Message(true)/Prirenor(False) Or Map to  Prirenor(False)/Message(true)</param>
        /// <param name="idWorkflow">Id Workflow</param>
        /// <param name="idContextEntity">Id contextEntity</param>
        /// <returns>A List of <see cref="Mapping"/> </returns>
        private List<Mapping> GetMappings(XmlDocument doc,bool isFromPrireNor,int idContextEntity,int idWorkflow, Entity entity, MessageDefinition MessageDef)
        {
            List<Mapping> mapping = new List<Mapping>();
          
            // "//Map" picks up Map elements anywhere in the document, each becoming one Mapping in
            // document order.
            XmlNodeList nodesMapping = doc.SelectNodes("//Map");
            foreach (XmlNode node in nodesMapping)
            {
                // fromField and toField must be present; fromId and toId are optional and default
                // to 0, which means the side is not a function, so a function with id 0 cannot be
                // told apart from no function.
                string nodeFromField = node.Attributes["fromField"].Value;
                string nodeToField = node.Attributes["toField"].Value;
                int nodeFromIdFunction = (node.Attributes["fromId"] == null) ? 0 : Convert.ToInt32(node.Attributes["fromId"].Value);
                int nodeToIdFunction = (node.Attributes["toId"] == null) ? 0 : Convert.ToInt32(node.Attributes["toId"].Value);
                MappingData FromData = GetMapData(nodeFromField);
                MappingData ToData = GetMapData(nodeToField);
                IMapField fromField;
                IMapField ToField;
                // Outbound (from PrireNor): the from side is a case field or function and the to
                // side a message field or function; the else branch swaps the roles.
                if (isFromPrireNor)
                {
                    string fromXPath = FromData.XPath;
                    if (nodeFromIdFunction != 0)
                    {
                        fromField = new MapFunctionField(FromData.prefix, fromXPath, nodeFromIdFunction);
                    }
                    else
                    {
                        SOAXPathWithScopes simpleXPathVO = null;
                        // Without a persistence manager the scoped XPath is left null and the name
                        // checks below are skipped.
                        if ( (_persistenceManager != null  ))
                            {
                            simpleXPathVO = GetSimpleXPath(fromXPath, idWorkflow, idContextEntity);
                        }
                        fromField = new MapPrireNorField(FromData.prefix, fromXPath, simpleXPathVO, FromData.PVName);
                        // The PV part of a case field must equal the context entity name; the
                        // message is formatted with the message definition name.
                        if ((_persistenceManager != null && FromData.PVName != entity.Name))
                        {
                            setError(String.Format(CResources.GetResourceString("XMLMappingEntityNameError", "Error"),MessageDef.Name));
                        }
                    }

                    if (nodeToIdFunction != 0)
                    {
                        ToField = new MapFunctionField(ToData.prefix, ToData.XPath, nodeToIdFunction);
                    }
                    else
                    {
                        ToField = new MapMessageField(ToData.prefix, ToData.XPath, ToData.PVName);
                        // The PV part of a message field must equal the message definition name.
                        if ((_persistenceManager != null && ToData.PVName != MessageDef.Name))
                        {
                            setError(String.Format(CResources.GetResourceString("XSDMessageNameError", "Error"),MessageDef.Name));
                        }
                    }
                }
                else
                {
                    if (nodeFromIdFunction != 0)
                    {
                        fromField = new MapFunctionField(FromData.prefix, FromData.XPath, nodeFromIdFunction);
                    }
                    else
                    {
                        fromField = new MapMessageField(FromData.prefix, FromData.XPath, FromData.PVName);
                        if ((_persistenceManager != null && FromData.PVName != MessageDef.Name))
                        {
                            setError(String.Format(CResources.GetResourceString("XSDMessageNameError", "Error"), MessageDef.Name));
                        }
                    }

                    string toXPath = ToData.XPath;
                    if (nodeToIdFunction != 0)
                    {
                        ToField = new MapFunctionField(ToData.prefix, toXPath, nodeToIdFunction);
                    }
                    else
                    {
                        SOAXPathWithScopes simpleXPathVO = null;
                        if ((_persistenceManager != null))
                        {
                            simpleXPathVO = GetSimpleXPath(toXPath, idWorkflow, idContextEntity);
                        }
                        // Mirrors the outbound case-side handling, now on the to side.
                        ToField = new MapPrireNorField(ToData.prefix, toXPath, simpleXPathVO, ToData.PVName);
                        if ((_persistenceManager != null && ToData.PVName != entity.Name))
                        {
                            setError(String.Format(CResources.GetResourceString("XMLMappingEntityNameError", "Error"), MessageDef.Name));
                        }
                    }
                }
                Mapping map = new Mapping(fromField, ToField);
                mapping.Add(map);
            }
            return mapping;
        }
        #endregion

        #region XmlDoc Methods

        /// <summary>
        /// Only the exact text "True" yields true; any other value yields false, while a missing
        /// Links element or attribute throws.
        /// </summary>
        public bool GetDirection(XmlDocument doc, string directionAttrib)
        {
            XmlAttributeCollection attrLinks = GetListAttributtes(doc, "Links");
            string direction = attrLinks[directionAttrib].Value;
            if (direction == "True")
            {
                return true;
            }
            return false;
        }
        private XmlAttributeCollection GetListAttributtes(XmlDocument doc, string Tag )
        {
            // Takes the first matching element; if there is none, links[0] gives null and reading
            // Attributes throws.
            XmlNodeList links = doc.SelectNodes("//" + Tag );
            XmlNode nLinks =
                links[0];
            return nLinks.Attributes;
        }
        private string GetLayout(XmlDocument doc)
        {
            // The first Layout element must exist; its whole outer XML is kept as a string.
            XmlNode nLayout = doc.SelectSingleNode("//Layout");
            return (nLayout.OuterXml);
           
        }
        private List<Functions> GetFunctions(XmlDocument doc)
        {

            List<Functions> functions = new List<Functions>();

            // The first Functions element must exist; every child node is expected to carry a
            // numeric id and a name attribute, and Convert.ToInt32 throws on a non-numeric id.
            XmlNode nfunctions = doc.SelectSingleNode("//Functions");
            if (nfunctions.HasChildNodes)
            {

                foreach (XmlNode nFunction in nfunctions.ChildNodes)
                {
                    int idFunction = Convert.ToInt32(nFunction.Attributes["id"].Value);
                    string nameFunction = nFunction.Attributes["name"].Value;
                    Functions function = new Functions(idFunction, nameFunction);
                    functions.Add(function);
                }
            }
            return functions;

        }

        #endregion

        /// <summary>
        /// Make XPathVO by evaluating context entity and workflow scope 
        /// </summary>
        /// <param name="xpath">XPath</param>
        /// <param name="idWorkflow">Id workflow</param>
        /// <param name="idContextEntity">Id ContextEntity</param>
        /// <returns>A <see cref="SOAXPathWithScopes"/></returns>
        private SOAXPathWithScopes GetSimpleXPath(string xpath,int idWorkflow,int idContextEntity) {            
            // Builds the XPath object with the context entity and workflow as scope, passing the
            // persistence manager along for its lookups.
            return xPathParser.ParserWithWorkflowScope(xpath, idContextEntity, idWorkflow, _persistenceManager);
        }
     
        /// <summary>
        /// Examples: "idCase" gives prefix "", PVName "", XPath "idCase"; "p:Case.a.b" gives prefix
        /// "p", PVName "Case", XPath "a.b"; "p:name" gives prefix "p", PVName "", XPath "name".
        /// Text after a second ':' is dropped, since only datamap[0] and datamap[1] are read.
        /// </summary>
        private MappingData GetMapData(string field)
        {
            MappingData mapData = new MappingData();

            string[] datamap = field.Split(delimiter);
            if (datamap.Length == 1)
            {
                mapData.prefix = string.Empty;
                mapData.PVName = string.Empty;
                mapData.XPath = datamap[0];
                return mapData;
            }


            string datamap1 = datamap[0];
            string datamap2 = datamap[1];
            string pv = string.Empty;
            string xpath = string.Empty;
            if (datamap2.Contains("."))
            {
                // indexPoint is one past the first '.', so for "Case.a.b" it is 5, giving PV
                // "Case" and XPath "a.b".
                int indexPoint = datamap2.IndexOf(".") + 1;
                pv = datamap2.Substring(0, indexPoint - 1);
                xpath = datamap2.Substring(indexPoint, datamap2.Length - indexPoint);
            }
            else
            {
                xpath = datamap2;
            }
            mapData.prefix = datamap1;
            mapData.PVName = pv;
            mapData.XPath = xpath;
            return mapData;
        }

        private static string EscapeXml(string value)
        {
            // SecurityElement.Escape replaces <, >, &, " and ' with their entity forms, so values
            // cannot end an attribute or open a tag.
            return System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Wraps the text in an Error advise whose Name is the message and adds it to the shared
        /// error list.
        /// </summary>
        private void setError(string strError)
        {
            IAdvise error = new Error();
            error.Name = strError;
            this._errorList.Add(error);
        }
        /// <summary>
        /// Checks only functions named "Concat" (case-sensitive): a Map whose to side points at the
        /// function id counts as a parameter and one whose from side does counts as an output.
        /// Example: three Maps into Concat id 5 and one out gives numberParams 3, so
        /// TwoParametersToConcat is reported.
        /// </summary>
        private void ValidateXMLFunctions(MessageXMLMappingVO parsedXML)
        {


            foreach (Functions function in parsedXML.Functions)
            {
                if (function.Name != "Concat")
                    continue;
                int numberParams = 0;
                int numberOutput = 0;
                foreach (Mapping map in parsedXML.Mappings)
                {
                    if (map.FromField is MapFunctionField)
                    {
                        MapFunctionField field = (MapFunctionField)map.FromField;
                        if (function.Id == field.Id)
                            numberOutput++;
                    }
                    if (map.ToField is MapFunctionField)
                    {
                        MapFunctionField field = (MapFunctionField)map.ToField;
                        if (function.Id == field.Id)
                            numberParams++;
                    }
                }

                if (numberParams != 2)
                {
                    setError(CResources.GetResourceString("TwoParametersToConcat", "Error"));
                }
                if (numberOutput != 1)
                {
                    setError(CResources.GetResourceString("OneOutputInConcatFunction", "Error"));
                }
            }
        }
        /// <summary>
        /// Each XSD element must be the message-side target exactly once; direction picks the to
        /// side for outbound and the from side for inbound, and a side that is not a
        /// MapMessageField is cast to MapFunctionField, so any other type fails the cast.
        /// </summary>
        public void ValidateIntegrity(MessageXMLMappingVO parsedXML, MessageXSDDefinitionVO parsedXSD, bool isFromPrireNor)
        {
            foreach (SimpleNode element in parsedXSD.Elements)
            {
                int times = 0;
                string nameElement = string.Empty;
                foreach (Mapping map in parsedXML.Mappings)
                {
                    if (isFromPrireNor == true)
                    {
                        if (map.ToField is MapMessageField)
                        {
                            MapMessageField field = (MapMessageField)map.ToField;
                            nameElement = field.PropertyName;
                        }
                        else
                        {
                            MapFunctionField field = (MapFunctionField)map.ToField;
                            nameElement = field.OutFunction;
                        }
                    }
                    else //INBOUND
                    {
                        if (map.FromField is MapMessageField)
                        {
                            MapMessageField field = (MapMessageField)map.FromField;
                            nameElement = field.PropertyName;
                        }
                        else
                        {
                            MapFunctionField field = (MapFunctionField)map.FromField;
                            nameElement = field.OutFunction;
                        }
                    }

                    // Compares case-sensitively with the property name of a message field or the
                    // OutFunction of a function field.
                    if (element.Name.Equals(nameElement))
                    {
                        times++;
                    }

                }
                if (times == 0)
                {
                    // Zero matches and more than one match give separate errors, each naming the
                    // element and the message definition.
                    setError(string.Format(CResources.GetResourceString("XSDDefinitionNotMapped", "Error"), element.Name, parsedXSD.MessageDef.Name));
                }
                if (times > 1)
                {
                    setError(string.Format(CResources.GetResourceString("XSDDefinitionMappedMoreOnce", "Error"), element.Name, parsedXSD.MessageDef.Name));
                }
            }
            //Validate internal
            this.ValidateXMLFunctions(parsedXML);
        }
        /// <summary>
        /// Result of GetMapData: the text before ':', the part before the first '.', and the
        /// remainder used as XPath.
        /// </summary>
        public struct MappingData
        {
            public string prefix;
            public string PVName;
            public string XPath;
        }

    }
}

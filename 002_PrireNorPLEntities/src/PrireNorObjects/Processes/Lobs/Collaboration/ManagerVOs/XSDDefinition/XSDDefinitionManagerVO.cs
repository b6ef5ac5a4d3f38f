/*
 * Converts between a message's XSD text and a value object listing its elements, and checks that
 * object against the message definition. Deserialize runs XSDDefinitionParser.ParseXSD, which
 * reads and compiles the schema and turns each element of the root's sequence into a SimpleNode,
 * or into an EntityElement loaded through the persistence manager when its annotation marks it as
 * an entity. Name mismatches are recorded on the value object, and XSDDefinitionValidator turns
 * them into Error advises on the shared error list. Parsed results are cached per message
 * definition Id in a static dictionary shared by all parser instances, and Serialize goes the
 * other way through GenerateXSD.
 */
using System;
using Prirenor.UtilCommon;
using System.Collections.Generic;
using System.Text;
using System.Xml.Schema;
using System.Xml;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Util.Mapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using System.IO;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDDefinition
{
    /// <summary>
    /// Adapts the parser and validator to IValueObjectManager; it holds no state, so each call
    /// builds its own helpers.
    /// </summary>
    public class XSDDefinitionManagerVO : IValueObjectManager<MessageDefinition, MessageXSDDefinitionVO, string>
    {
        #region IValueObjectManager Members

        public XSDDefinitionManagerVO()
        {
        }

        public MessageXSDDefinitionVO Deserialize(MessageDefinition businessEntity, string valueLob,
            IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Parsing needs the persistence manager because entity elements are loaded by id while
            // the nodes are built.
            XSDDefinitionParser parser = new XSDDefinitionParser(persistenceManager);
            MessageXSDDefinitionVO xsdDefinitionVO =
                parser.ParseXSD(valueLob, businessEntity);
            //Validate the xsd
            XSDDefinitionValidator xsdValidator =
                new XSDDefinitionValidator(persistenceManager, businessEntity, errorList);
            // Validation only appends to errorList; the value object is returned even when errors
            // were found, so callers must inspect the list.
            xsdValidator.ValidateMetadata(xsdDefinitionVO);
            return xsdDefinitionVO;
        }

        public string Serialize(MessageXSDDefinitionVO valueObject)
        {
            // GenerateXSD never touches the persistence manager, so the parameterless constructor
            // is enough here.
            XSDDefinitionParser parser = new XSDDefinitionParser();
            return parser.GenerateXSD(valueObject);
        }

        #endregion
    }

    public class XSDDefinitionParser
    {
        #region Properties
        /// <summary>
        /// Null when the parameterless constructor is used; only GetMessageElement reads it, and
        /// only for ENTITY elements.
        /// </summary>
        IPersistenceManager _persistenceManager;
        #endregion

        #region Static Properties
        /// <summary>
        /// Shared by every parser instance and created lazily on the first ParseXSD call; entries
        /// are never removed, and all reads and writes go through _cacheLock.
        /// </summary>
        static Dictionary<int, MessageXSDDefinitionVO> _cacheXsdDefinitionVO;
        static readonly object _cacheLock = new object();
        #endregion

        #region Constructor
        public XSDDefinitionParser()
        {
        }

        public XSDDefinitionParser(IPersistenceManager persistenceManager)
        {
            _persistenceManager = persistenceManager;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parses the XSD for Message and return a XsdDefinitionVO
        /// </summary>
        /// <param name="xsd">The XSD of the message</param>
        /// <param name="messageDef">The message definition</param>
        /// <returns>MessageXSDDefinitionVO</returns>
        public MessageXSDDefinitionVO ParseXSD(string xsd, MessageDefinition messageDef)
        {

            lock (_cacheLock)
            {
            if (_cacheXsdDefinitionVO != null)
            {
                // A hit is returned whatever xsd text is passed in, so a changed schema for an Id
                // that is already cached is not parsed again.
                if (_cacheXsdDefinitionVO.ContainsKey(messageDef.Id))
                {
                    return _cacheXsdDefinitionVO[messageDef.Id];
                }
            }
            else
            {
                _cacheXsdDefinitionVO = new Dictionary<int, MessageXSDDefinitionVO>();
            }
            }

            //Read the schema
            XmlSchema schema = new XmlSchema();
            TextReader tr = new StringReader(xsd);
            // Parsing happens outside the lock so concurrent callers don't wait on each other,
            // which means two callers may parse the same Id at once.
            schema = XmlSchema.Read(tr, null);
            tr.Close();
            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
            xmlSchemaSet.Add(schema);
            // Compile fills in ElementSchemaType on each element, which the loop below relies on;
            // an invalid schema throws here.
            xmlSchemaSet.Compile();

            //Save the info in the message VO
            List<SimpleNode> lstElements = new List<SimpleNode>();
            MessageXSDDefinitionVO messageXsdDefVO = new MessageXSDDefinitionVO();
            // Each top-level item must be an element whose type is a complex type with a sequence
            // of elements, otherwise the casts below fail; the elements of every top-level element
            // are merged into one list.
            foreach (XmlSchemaElement messageElement in schema.Items)
            {
                //Verify if the message has the correct name, if not save it to return it to the validator
                if (!messageDef.Name.Equals(messageElement.Name))
                {
                    // Only the last mismatching name is kept; with two wrongly named roots, the
                    // second overwrites the first.
                    messageXsdDefVO.MessageNameError = messageElement.Name;
                }
                XmlSchemaComplexType complexType = messageElement.ElementSchemaType as XmlSchemaComplexType;
                XmlSchemaSequence sequence = complexType.Particle as XmlSchemaSequence;
                foreach (XmlSchemaObject item in sequence.Items)
                {
                    XmlSchemaElement element = (XmlSchemaElement)item;
                    lstElements.Add(GetMessageElement(element));
                }
            }
            //Save the xsdDefinitionVO in the cache
            messageXsdDefVO.MessageDef = messageDef;
            messageXsdDefVO.Elements = lstElements;
            // When another caller cached the same Id meanwhile, its entry is kept and returned.
            lock (_cacheLock)
            {
                if (_cacheXsdDefinitionVO.ContainsKey(messageDef.Id))
                {
                    return _cacheXsdDefinitionVO[messageDef.Id];
                }
                _cacheXsdDefinitionVO.Add(messageDef.Id, messageXsdDefVO);
            }
            return messageXsdDefVO;
        }

        private SimpleNode GetMessageElement(XmlSchemaElement element)
        {
            SimpleNode node = null;
            // The dictionary must hold "type", and also "id" for entity elements; a missing key
            // makes the Dictionary indexer throw KeyNotFoundException.
            Dictionary<string, string> dictAnnotation = MappingUtil.GetAnnotationToDictionary(element.Annotation);
            if (dictAnnotation["type"].Equals("ENTITY"))
            {
                // For example, an id annotation of "42" loads the Entity with Id 42, while a
                // non-numeric value throws FormatException.
                int entityDefId = Convert.ToInt32(dictAnnotation["id"]);
                Entity entityDef =
                    _persistenceManager.Load<Entity>(entityDefId);
                if (entityDef != null)
                {
                    node = new EntityElement(entityDef);
                    node.Name = element.Name;
                    node.XSDType = element.SchemaTypeName.Name;
                    node.Annotation = element.Annotation;
                    //Verify if the entity has the correct name, if not save it to return it to the validator
                    if (!entityDef.Name.Equals(element.Name))
                    {
                        // The node keeps its loaded entity definition; the NodeError is what lets
                        // ValidateEntity report the name mismatch.
                        node.NodeError = new Collaboration.VOs.XSDTaskDefinition.InvalidNode(
                            Convert.ToInt32(dictAnnotation["id"]), element.Name);
                    }
                }
                else
                {
                    // An unknown id yields an EntityElement with no EntityDef, which
                    // ValidateEntity reports as a missing entity.
                    node = new EntityElement( 
                    new Collaboration.VOs.XSDTaskDefinition.InvalidNode(entityDefId, element.Name));
                }
            }
            else
            {
                // Plain elements keep their declared type name and annotation so GenerateXSD can
                // write them back unchanged.
                node = new SimpleNode(element.Name, element.SchemaTypeName.Name, element.Annotation);
            }
            return node;
        }
        #endregion

        #region ObjectToXSD methods
        /// <summary>
        /// Rebuilds a schema with one root element named after the message definition, holding a
        /// sequence of the value object's elements in list order.
        /// </summary>
        public string GenerateXSD(MessageXSDDefinitionVO xsdDefinitionVO)
        {
            XmlSchema schema = new XmlSchema();
            schema.AttributeFormDefault = XmlSchemaForm.Qualified;
            schema.ElementFormDefault = XmlSchemaForm.Qualified;
            XmlSchemaElement messageXsdElement = new XmlSchemaElement();
            messageXsdElement.Name = xsdDefinitionVO.MessageDef.Name;
            schema.Items.Add(messageXsdElement);
            XmlSchemaComplexType xsdComplexType = new XmlSchemaComplexType();
            messageXsdElement.SchemaType = xsdComplexType;
            XmlSchemaSequence xsdSequence = new XmlSchemaSequence();
            xsdComplexType.Particle = xsdSequence;
            foreach (SimpleNode messageElement in xsdDefinitionVO.Elements)
            {
                XmlSchemaElement xsdElement = new XmlSchemaElement();
                xsdElement.Name = messageElement.Name;
                // Types are always qualified with the XML Schema namespace, so XSDType must name a
                // built-in type such as "string" for Compile to succeed.
                xsdElement.SchemaTypeName = new XmlQualifiedName(messageElement.XSDType, XmlSchema.Namespace);
                xsdElement.Annotation = messageElement.Annotation;
                if (messageElement is EntityElement)
                {
                    xsdElement.Name = ((EntityElement)messageElement).Name;
                }
                xsdSequence.Items.Add(xsdElement);
            }
            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
            xmlSchemaSet.Add(schema);
            // Compiling checks the generated schema before it is written; an unresolved type
            // throws instead of producing text.
            xmlSchemaSet.Compile();
            MemoryStream ms = new MemoryStream();
            schema.Write(ms);
            ms.Flush();
            UTF8Encoding utf8 = new UTF8Encoding();
            // The bytes written by schema.Write are decoded as UTF-8 into the returned string.
            string strTmpXsd = utf8.GetString(ms.ToArray());
            ms.Close();
            return strTmpXsd;
        }
        #endregion
    }

    /// <summary>
    /// Turns the mismatches recorded by the parser into Error advises on the list supplied by the
    /// caller.
    /// </summary>
    public class XSDDefinitionValidator
    {
        #region Properties
        AdviseDictionary _errorList;
        MessageDefinition _messageDef;
        IPersistenceManager _persistenceManager;
        #endregion

        #region Constructor
        public XSDDefinitionValidator(IPersistenceManager persistenceManager, MessageDefinition messageDef, AdviseDictionary errorList)
        {
            _errorList = errorList;
            _messageDef = messageDef;
            _persistenceManager = persistenceManager;
        }
        #endregion

        #region Methods
        public void ValidateMetadata(MessageXSDDefinitionVO xsdDefinitionVO)
        {
            //Validate Message Name
            if (xsdDefinitionVO.MessageNameError != null)
            {
                // The message is formatted with the expected name from the definition, not the
                // wrong name found in the XSD.
                setError(String.Format(CResources.GetResourceString("XSDMessageNameError", "Error"), xsdDefinitionVO.MessageDef.Name));
            }
            // Only entity elements are checked; plain SimpleNodes are never flagged.
            foreach (SimpleNode messageElement in xsdDefinitionVO.Elements)
            {
                //Validate Node
                if (messageElement is EntityElement)
                {
                    ValidateEntity((EntityElement)messageElement);
                }
            }
        }

        private void ValidateEntity(EntityElement entityNode)
        {
            // Two cases are reported: a loaded entity whose name doesn't match, and an entity that
            // was not found; both add an advise named "Error".
            if (entityNode.EntityDef != null)
            {
                //Error with the node
                if (entityNode.NodeError != null)
                {
                    setError("Error");
                    return;
                }
            }
            //Error the entity does not exist
            else
            {
                setError("Error");
            }
        }

        private void setError(string strError)
        {
            // Each call adds a new Error advise, so repeated problems produce one entry each.
            IAdvise advise = new PrireNor.PL.Entities.Validations.Advise.Error();
            advise.Name = strError;
            _errorList.Add(advise);
        }
        #endregion
    }
}

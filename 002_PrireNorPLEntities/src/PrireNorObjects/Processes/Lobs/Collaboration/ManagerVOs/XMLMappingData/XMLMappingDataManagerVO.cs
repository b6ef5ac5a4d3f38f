/*
 * Stores a task's data mapping as XML text; Deserialize parses it through the shared cache and
 * then checks it against the message definition's XSD elements, reporting problems to errorList
 * while still returning the mapping.
 */
using System;

using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using System.Xml;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XMLMappingData
{
    public class XMLMappingDataManagerVO : IValueObjectManager<MessageTaskDef, MessageXMLMappingVO, String>
    {
        public XMLMappingDataManagerVO()
        {

        }
	
        public MessageXMLMappingVO Deserialize(MessageTaskDef businessEntity, String valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            XMLMappingParser xmlParser = new XMLMappingParser(persistenceManager, errorList);

            // The XSD value object is read before parsing; ValidateIntegrity needs its element
            // list and message definition name.
            MessageXSDDefinitionVO parsedXSD = businessEntity.MessageDef.XsdDataDefinition.ValueObject;

            // SaveCache is true, so a task id already in the cache returns the stored mapping even
            // when valueLob differs.
            MessageXMLMappingVO parsedXML = xmlParser.ParseXML(businessEntity, valueLob,true);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The text is loaded again only so the direction flag can be read for validation.
            doc.LoadXml(valueLob);

            bool isFromPrireNor = xmlParser.GetDirection(doc, "fromPrireNor");
            // Validation only adds errors to errorList; the parsed mapping is returned either way.
            xmlParser.ValidateIntegrity(parsedXML,parsedXSD, isFromPrireNor);

            return parsedXML;
        }

        public String Serialize(MessageXMLMappingVO valueObject)
        {
            XMLMappingParser xmlMapping = new XMLMappingParser();

            // Writes the same layout, functions and links format that Deserialize reads.
            return xmlMapping.GenerateXML(valueObject);
        }

    }
}

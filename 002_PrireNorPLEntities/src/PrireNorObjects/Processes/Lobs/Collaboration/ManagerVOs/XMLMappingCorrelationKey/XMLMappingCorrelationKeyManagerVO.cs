/*
 * Stores a task's correlation-key mapping as XML text: Deserialize parses it with the
 * persistence-backed parser, uncached and without validation, and Serialize writes it back through
 * GenerateXML.
 */
using System;

using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.Commons;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XMLMappingCorrelationKey
{
    public class XMLMappingCorrelationKeyManagerVO : IValueObjectManager<MessageTaskDef, MessageXMLMappingVO, String>
    {
        public XMLMappingCorrelationKeyManagerVO()
        {

        }
	
        public MessageXMLMappingVO Deserialize(MessageTaskDef businessEntity, String valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            XMLMappingParser xmlParser = new XMLMappingParser(persistenceManager, errorList);

            // The two-argument ParseXML skips the shared cache, so each call parses valueLob
            // again.
            return xmlParser.ParseXML(businessEntity, valueLob);
        }

        public String Serialize(MessageXMLMappingVO valueObject)
        {
            // The parameterless parser is enough here because GenerateXML needs only the XPath
            // parser, not persistence or an error list.
            XMLMappingParser xmlMapping = new XMLMappingParser();
            
            return xmlMapping.GenerateXML(valueObject);
        }

    }
}

/*
 * Adapts a task-level XSD parser and validator to IValueObjectManager for MessageTaskDef.
 * Deserialize parses the LOB text with a parser that holds the persistence manager, then validates
 * the result against the task definition, adding problems to errorList while still returning the
 * value object. Serialize turns a value object back into XSD text with a parser built without a
 * persistence manager.
 */
using System.Xml.Schema;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Util.Mapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDTaskDefinition
{
    public class XSDTaskDefinitionManagerVO : IValueObjectManager<MessageTaskDef, XSDTaskDefinitionVO, string>
    {
        #region IValueObjectManager Members

        public XSDTaskDefinitionManagerVO()
        {
        }

        public XSDTaskDefinitionVO Deserialize(MessageTaskDef businessEntity, string valueLob,
            IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Unlike the message parser, ParseXSD here receives only the XSD text; the task
            // definition is given to the validator instead.
            XSDTaskDefinitionParser parser = new XSDTaskDefinitionParser(persistenceManager);
            XSDTaskDefinitionVO xsdDefinitionVO =
                parser.ParseXSD(valueLob);
            //Validate the xsd
            XSDTaskDefinitionValidator xsdValidator =
                new XSDTaskDefinitionValidator(persistenceManager, businessEntity, errorList);
            // Validation only appends to errorList, so callers must check the list after the call.
            xsdValidator.ValidateMetadata(xsdDefinitionVO);
            return xsdDefinitionVO;
        }

        public string Serialize(XSDTaskDefinitionVO valueObject)
        {
            XSDTaskDefinitionParser parser = new XSDTaskDefinitionParser();
            return parser.GenerateXSD(valueObject);
        }

        #endregion
    }
}

using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDDefinition;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition
{

    /// <summary>
    /// Message Xsd definition value object wrapper
    /// </summary>
    public class MessageXSDDefinitionVOWrapper : ValueObjectWrapper<MessageDefinition, MessageXSDDefinitionVO, XSDDefinitionManagerVO, string>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXSDDefinitionVOWrapper"/> class.
        /// It receives a value object serialized (xml format)
        /// </summary>
        /// <param name="messageDefinition">Message Definition reference</param>
        /// <param name="serializeFormat">ValueObject serialized (xml format)</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public MessageXSDDefinitionVOWrapper(MessageDefinition messageDefinition, string serializeFormat, IPersistenceManager persistenceManager)
            : base(messageDefinition, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXSDDefinitionVOWrapper"/> class.
        /// It receives a value object instance
        /// </summary>
        /// <param name="messageDefinition">Message Definition reference</param>
        /// <param name="xsdDefinitionVO"><see cref="MessageXSDDefinitionVO"/> instance</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public MessageXSDDefinitionVOWrapper(MessageDefinition messageDefinition, MessageXSDDefinitionVO xsdDefinitionVO, IPersistenceManager persistenceManager)
            : base(messageDefinition, xsdDefinitionVO, persistenceManager)
        {
        }

    }
}

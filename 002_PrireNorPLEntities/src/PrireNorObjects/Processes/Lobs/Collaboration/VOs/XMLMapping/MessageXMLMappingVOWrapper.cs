using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XMLMappingData;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
    /// <summary>
    /// Provides services to manage the message xml mapping value object
    /// </summary>
    public class MessageXMLMappingVOWrapper : ValueObjectWrapper<MessageTaskDef, MessageXMLMappingVO, XMLMappingDataManagerVO, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXMLMappingVOWrapper"/> class.
        /// It receives a value object serialized (xml format)
        /// </summary>
        /// <param name="messageTaskDefinition">Message task definition reference</param>
        /// <param name="serializeFormat">ValueObject serialized (xml format)</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public MessageXMLMappingVOWrapper (MessageTaskDef messageTaskDefinition, string serializeFormat, IPersistenceManager persistenceManager)
            : base(messageTaskDefinition, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXMLMappingVOWrapper"/> class.
        /// It receives a value object instance
        /// </summary>
        /// <param name="messageTaskDefinition">Message Task Definition reference</param>
        /// <param name="xmlMappingVO"><see cref="MessageXMLMappingVO">Message XML mapping</see> instance</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public MessageXMLMappingVOWrapper (MessageTaskDef messageTaskDefinition, MessageXMLMappingVO xmlMappingVO, IPersistenceManager persistenceManager)
            : base(messageTaskDefinition, xmlMappingVO, persistenceManager)
        {
        }
    }
}

using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDTaskDefinition;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{    
    /// <summary>
    /// XSD TaskDefinition value object wrapper
    /// </summary>
    public class XSDTaskDefinitionVOWrapper : ValueObjectWrapper<MessageTaskDef, XSDTaskDefinitionVO, XSDTaskDefinitionManagerVO, string>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="XSDTaskDefinitionVOWrapper"/> class.
        /// It receives a value object serialized (xml format)
        /// </summary>
        /// <param name="messageTaskDefinition">Message Task Definition reference</param>
        /// <param name="serializeFormat">ValueObject serialized (xml format)</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public XSDTaskDefinitionVOWrapper(MessageTaskDef messageTaskDefinition, string serializeFormat, IPersistenceManager persistenceManager)
            : base(messageTaskDefinition, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XSDTaskDefinitionVOWrapper"/> class.
        /// It receives a value object instance
        /// </summary>
        /// <param name="messageTaskDefinition">Message Task Definition reference</param>
        /// <param name="xsdTaskDefinitionVO"><see cref="XSDTaskDefinitionVO"/> instance</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public XSDTaskDefinitionVOWrapper(MessageTaskDef messageTaskDefinition, XSDTaskDefinitionVO xsdTaskDefinitionVO, IPersistenceManager persistenceManager)
            : base(messageTaskDefinition, xsdTaskDefinitionVO, persistenceManager)
        {
        }

    }
}

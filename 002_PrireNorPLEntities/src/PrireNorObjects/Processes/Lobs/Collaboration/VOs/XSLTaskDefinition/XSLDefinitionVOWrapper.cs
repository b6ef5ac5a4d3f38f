using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSLTaskDefinition;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition
{
    /// <summary>
    /// Persistence wrapper for XSLDefinitionVO that is tied to a message task definition.
    /// XSLManagerVO handles the conversion to and from its serialized string form.
    /// </summary>
    public class XSLDefinitionVOWrapper : ValueObjectWrapper<MessageTaskDef, XSLDefinitionVO, XSLManagerVO, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XSLDefinitionVOWrapper"/> class.
        /// It receives a value object serialized (xml format)
        /// </summary>
        /// <param name="messageTaskDef">Message Task Definition</param>
        /// <param name="serializeFormat">ValueObject serialized (xml format)</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public XSLDefinitionVOWrapper(MessageTaskDef messageTaskDef, string serializeFormat, IPersistenceManager persistenceManager)
            : base(messageTaskDef, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XSLDefinitionVOWrapper"/> class.
        /// It receives a value object instance
        /// </summary>
        /// <param name="messageTaskDef">Message Task Definition</param>
        /// <param name="xslDefinitionVO"><see cref="XSLDefinitionVO"/> instance</param>
        /// <param name="persistenceManager">Persistence manager reference</param>
        public XSLDefinitionVOWrapper(MessageTaskDef messageTaskDef, XSLDefinitionVO xslDefinitionVO, IPersistenceManager persistenceManager)
            : base(messageTaskDef, xslDefinitionVO, persistenceManager)
        {
        }
    }
}

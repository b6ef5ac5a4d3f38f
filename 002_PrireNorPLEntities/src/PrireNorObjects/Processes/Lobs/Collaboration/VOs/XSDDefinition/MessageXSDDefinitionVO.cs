using System.Collections.Generic;
using System.Xml.Schema;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition
{
    /// <summary>
    /// Message xsd definition value object
    /// </summary>
    public class MessageXSDDefinitionVO : IValueObject
    {
        MessageDefinition _messageDef;
        /// <summary>
        /// Set only through its property. Neither constructor assigns it.
        /// </summary>
        string messageNameError;
        List<SimpleNode> _elements;

        /// <summary>
        /// Gets or sets MessageDefinition
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public MessageDefinition MessageDef
        {
            get { return _messageDef; }
            set { _messageDef = value; }
        }


        /// <summary>
        /// Gets or sets Elements
        /// </summary>
        public List<SimpleNode> Elements
        {
            get { return _elements; }
            set { _elements = value; }
        }

        /// <summary>
        /// Gets or sets MessageNameError
        /// </summary>
        public string MessageNameError
        {
            get { return messageNameError; }
            set { messageNameError = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXSDDefinitionVO"/> class.
        /// </summary>
        public MessageXSDDefinitionVO()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageXSDDefinitionVO"/> class.
        /// </summary>
        /// <param name="messageDef">The message definition</param>
        /// <param name="elements">The elements</param>
        public MessageXSDDefinitionVO(MessageDefinition messageDef, List<SimpleNode> elements)
        {
            this.MessageDef = messageDef;
            this.Elements = elements;
        }

    }
}

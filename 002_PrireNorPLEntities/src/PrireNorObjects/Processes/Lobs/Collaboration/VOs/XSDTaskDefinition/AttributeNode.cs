using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Definition for an attribute node
    /// </summary>
    public class AttributeNode : AbstractAtributeNode , ISequenceNode
    {
        Attribute _attributeDef;  // Attribute definition 
        /// <summary>
        /// Created lazily by AddAbstractAttributeNode, so ChildNodes returns null until the first
        /// child is added rather than an empty list.
        /// </summary>
        List<AbstractAtributeNode> _childNodes;        
        string xsdType;  // Attribute xsd type . Necessary to generate the simple types
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeNode"/> class.
        /// </summary>
        /// <param name="attributeDef">The attribute def.</param>
        public AttributeNode(Attribute attributeDef)
        {
            _attributeDef = attributeDef;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error.</param>
        public AttributeNode(InvalidNode nodeError)
            : base(nodeError)
        {
        }

        /// <summary>
        /// Gets or sets the attribute def.
        /// </summary>
        /// <value>The attribute def.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Attribute AttributeDef
        {
            get
            {
                return _attributeDef;
            }
            set
            {
                _attributeDef = value;
            }
        }

        /// <summary>
        /// Gets a list of child nodes
        /// </summary>
        /// <value>A list of child nodes</value>
        public List<AbstractAtributeNode> ChildNodes 
        {
            get { return _childNodes; }
        }

        /// <summary>
        /// Add abstract attribute node
        /// </summary>
        /// <param name="attributeNode">The Attribute node</param>
        public void AddAbstractAttributeNode(AbstractAtributeNode attributeNode)
        {
            if (null == _childNodes)
            {
                _childNodes = new List<AbstractAtributeNode>();
            }
            _childNodes.Add(attributeNode);
        }

        /// <summary>
        /// Gets or sets the XSD type.
        /// </summary>
        /// <value>The XSD type</value>
        public string XsdType
        {
            get { return xsdType; }
            set { xsdType = value; }
        }

    }
}

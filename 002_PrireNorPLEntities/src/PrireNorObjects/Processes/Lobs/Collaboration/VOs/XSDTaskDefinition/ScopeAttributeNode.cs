using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Definition for an scope attribute node
    /// </summary>
    public class ScopeAttributeNode : AbstractScopeAttributeNode, ISequenceNode
    {        
        /// <summary>
        /// Created lazily, so ChildNodes returns null until the first child is added.
        /// </summary>
        List<AbstractAtributeNode> _childNodes;
        string xsdType;  // Attribute xsd type . Necessary to generate the simple types
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeAttributeNode"/> class.
        /// </summary>
        /// <param name="scopeAttributeDef">The scope attribute def</param>
        public ScopeAttributeNode(ScopeItemDefinition scopeAttributeDef) : base(scopeAttributeDef)
        {                        
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeAttributeNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public ScopeAttributeNode(InvalidNode nodeError)
            : base(nodeError)
        {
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

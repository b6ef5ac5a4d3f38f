using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// XSDTaskVO value object definition
    /// </summary>
    public class XSDTaskDefinitionVO : IValueObject
    {

        Entity _appEntityDef;    // Application Entity Definition
        /// <summary>
        /// Null until AddChildNode is called or the property is assigned. Assigning the property
        /// replaces the whole list, including anything added earlier.
        /// </summary>
        List<AbstractNode> _childNodes; //  A List of AbstractNodes  
        
        /// <summary>
        /// Gets or sets the app entity def.
        /// </summary>
        /// <value>The app entity def.</value>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferencingMethod(ReferencingMethodType.ById)]        
        public Entity AppEntityDef
        {
            get { return _appEntityDef; }
            set { _appEntityDef = value; }
        }

        /// <summary>
        /// Gets or sets the child nodes.
        /// </summary>
        /// <value>The child nodes.</value>
        public List<AbstractNode> ChildNodes 
        {
            get { return _childNodes; }
            set { _childNodes = value; }
        }

        /// <summary>
        /// Adds the child node.
        /// </summary>
        /// <param name="childNode">The child node.</param>
        public void AddChildNode(AbstractNode childNode)
        {
            if (null == _childNodes)
            {
                _childNodes = new List<AbstractNode>();
            }
            _childNodes.Add(childNode);
        }
        
    }
}

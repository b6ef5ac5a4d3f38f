/*
 * Node of a schema tree. Each element holds its XML name, occurrence limits, XSD type name and
 * child elements, plus the entity, fact or attribute it was matched to. SchemaManagerVO builds
 * these nodes while reading an XSD and walks ChildNodes recursively to write one back.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;
using Task = PrireNor.PL.Entities.PrireNorObjects.Processes.Task;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    #region SchemaElementVO

    public class SchemaElementVO
    {

        #region Constructors
        public SchemaElementVO()
        {
        }
        #endregion

        #region Atributtes

        private string _name;
        /// <summary>
        /// Created with the instance and has no setter, so it is never null. A node with no
        /// children is written as a simple-typed element; otherwise it is written as a nested
        /// sequence.
        /// </summary>
        List<SchemaElementVO> _childNodes = new List<SchemaElementVO>();
        /// <summary>
        /// Set on the root, or on a child of a fact node from the fact's right entity. Children of
        /// such a node are looked up among this entity's attributes and facts.
        /// </summary>
        private Entity _entity;
        private Fact _fact;
        private Attribute _attribute;
        private int? _minOccurs;
        /// <summary>
        /// None means no maxOccurs attribute was read, and none is written. Unbounded maps to
        /// "unbounded" and One maps to "1".
        /// </summary>
        private MaxOccurs _maxOccurs;
        /// <summary>
        /// XSD built-in type name without the xs: prefix, for example type="xs:int" is stored as
        /// "int". It is "string" when the read node had no type attribute.
        /// </summary>
        private string _schemaType;
        #endregion

        #region Properties

        public int? MinOccurs
        {
            get
            {
                return _minOccurs;
            }
            set
            {
                _minOccurs = value;
            }
        }

        public MaxOccurs MaxOccurs
        {
            get
            {
                return _maxOccurs;
            }
            set
            {
                _maxOccurs = value;
            }
        }

        public string SchemaType
        {
            get
            {
                return _schemaType;
            }
            set
            {
                _schemaType = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public List<SchemaElementVO> ChildNodes
        {
            get
            {
                return _childNodes;
            }
        }

        /// <summary>
        /// Entity that this node represent
        /// </summary> 
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity Entity
        {
            get
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }

        /// <summary>
        /// Fact that this node represent
        /// </summary> 
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Fact Fact
        {
            get
            {
                return _fact;
            }
            set
            {
                _fact = value;
            }
        }

        /// <summary>
        /// Attrib that this node represent
        /// </summary> 
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Attribute Attrib
        {
            get
            {
                return _attribute;
            }
            set
            {
                _attribute = value;
            }
        }
        #endregion

        #region Methods 
        /// <summary>
        /// Add a child node to the actual node
        /// </summary>
        /// <param name="childNode">child node to add</param>
        public void AddChildNode(SchemaElementVO childNode)
        {
            // No duplicate check. The order of adding is the sequence order written to the XSD.
            ChildNodes.Add(childNode);
        }
        #endregion
    }
    #endregion
}

/*
 * XPath item that points at an entity and is always typed XPathItemType.Entity. Its position is
 * fixed at construction, but its entity can be swapped through the setter.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class EntityItem : ISOASimpleXPathItem, ISimpleXPathWithScopeItem, ISOASimpleXPathWithScopesItem
    {
        private Entity _entity;
        private int _position;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(true)]
        public Entity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        public int Position
        {
            get { return _position; }
        }

        public XPathItemType Type
        {
            get { return XPathItemType.Entity; }
        }

        public string ValueItem
        {
            // Read from the current entity on each call, so replacing Entity changes this value; a
            // null entity makes this getter throw NullReferenceException.
            get { return _entity.Name; }
        }

        public EntityItem(Entity entity, int position)
        {
            _entity = entity;
            _position = position;
        }
    }
}

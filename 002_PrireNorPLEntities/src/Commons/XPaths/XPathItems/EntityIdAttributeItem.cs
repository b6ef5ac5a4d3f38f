/*
 * Immutable XPath item for an entity's identifier attribute. It always reports
 * XPathItemType.EntityId and exposes the id tag as its value. The related entity and the item's
 * position are also kept, all fixed at construction.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class EntityIdAttributeItem : IXPathItem
    {
        private readonly int _position;
        private readonly string _idTag;
        private readonly Entity _relatedEntity;

        [ReferenceRelationUsed(true)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entity RelatedEntity
        {
            get { return _relatedEntity; }
        }

        public int Position
        {
            get { return _position; }
        }

        public XPathItemType Type
        {
            get { return XPathItemType.EntityId; }
        }

        public string ValueItem
        {
            get { return _idTag; }
        }

        /// <summary>
        /// Argument order is entity, tag, position. ValueItem returns idTag unchanged, so a null
        /// tag yields a null value.
        /// </summary>
        public EntityIdAttributeItem(Entity relatedEntity,string idTag, int position)
        {
            _position = position;
            _idTag = idTag;
            _relatedEntity = relatedEntity;
        }
    }
}

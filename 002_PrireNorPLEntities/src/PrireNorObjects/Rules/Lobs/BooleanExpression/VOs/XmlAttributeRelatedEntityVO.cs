/*
 * Attribute of a boolean-expression element whose value is an entity. The entity is fixed at
 * construction, read-only, and marked to be referenced by id without the reference relation.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlAttributeRelatedEntityVO : XmlAttributeVO
    {
        private Entity _entity;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity AttributeValue { get { return _entity; } }

        public XmlAttributeRelatedEntityVO(Entity entity)
        {
            _entity = entity;
        }
    }
}

/*
 * Attribute of a boolean-expression element whose value is a system entity instance, such as a
 * WorkingTimeSchemaItem.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlAttributeSystemEntityVO : XmlAttributeVO
    {
        private IPrireNorSystemEntityInstance _entity;
        public IPrireNorSystemEntityInstance AttributeValue { get { return _entity; } }

        /// <summary>
        /// The parameterless constructor leaves AttributeValue null.
        /// </summary>
        public XmlAttributeSystemEntityVO()
            : base()
        {
        }

        public XmlAttributeSystemEntityVO(IPrireNorSystemEntityInstance entity)
            : base()
        {
            _entity = entity;
        }
    }
}

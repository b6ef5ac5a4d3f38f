/*
 * Resolves a localized value by evaluating the XPath directly against the entity, which must
 * implement IXPathable or the cast throws.
 */
using PrireNor.PAL.XPath;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Entities.I18N
{
    public class DefaultEntityLocalizator : IEntityLocalizator
    {
        public DefaultEntityLocalizator()
        {
        }

        public object GetLocalizedValue(IBaseEntity entity, string xpath)
        {
            return XPathUtil.evaluateXPath((IXPathable)entity, xpath); 
        }
    }
}

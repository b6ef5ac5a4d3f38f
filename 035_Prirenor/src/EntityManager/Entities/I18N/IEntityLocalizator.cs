/*
 * Defines a read of the localized value at an XPath of an entity.
 */
using PrireNor.PAL;

namespace PrireNor.EntityManager.Entities.I18N
{
    public interface IEntityLocalizator
    {
        object GetLocalizedValue(IBaseEntity entity, string xpath);
    }
}

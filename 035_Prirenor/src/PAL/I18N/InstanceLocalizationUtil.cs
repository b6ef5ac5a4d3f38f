using PrireNor.EntityManager.Entities.I18N;

namespace PrireNor.PAL.I18N
{
    /// <summary>
    /// Reads an XPath value of a localizable entity with the entity localizator (the only one in
    /// the tree is DefaultEntityLocalizator, which evaluates the XPath on the wrapped entity).
    /// </summary>
    public static class InstanceLocalizationUtil
    {
        private static readonly IEntityLocalizator _localizator = new DefaultEntityLocalizator();

        public static object GetLocalizedValue(LocalizableBaseEntity entity, string xpath)
        {
            return _localizator.GetLocalizedValue(entity.Entity, xpath);
        }
    }
}

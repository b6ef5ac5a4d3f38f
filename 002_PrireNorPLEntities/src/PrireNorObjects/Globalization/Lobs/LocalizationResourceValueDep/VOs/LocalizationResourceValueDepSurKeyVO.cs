namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs
{
    using PrireNor.PL.Entities.Interfaces;

    /// <summary>
    /// Value Objec for LocalizationResourceValueDepSurKeyVOWrapper.
    /// </summary>
    public class LocalizationResourceValueDepSurKeyVO : IValueObject
    {
        /// <summary>
        /// LocalizationResourceValue Property
        /// </summary>
        private ILocalizationResourceValueDepSurKeyItem _localizationResourceValue;

        /// <summary>
        /// LocalizationResourceValue Property
        /// </summary>
        public ILocalizationResourceValueDepSurKeyItem LocalizationResourceValue {
            get
            {
                // This can be null when the lookup in Deserialize failed.
                return _localizationResourceValue;
            }
            // The setter ignores its value, so the item is fixed at construction.
            set
            {

            }
        }

        /// <summary>
        /// Creates a new instance of a LocalizationResource
        /// </summary>
        public LocalizationResourceValueDepSurKeyVO(ILocalizationResourceValueDepSurKeyItem localizationResourceValue)
        {
            // The item is stored as given, null included.
            _localizationResourceValue = localizationResourceValue;
        }
    }
}

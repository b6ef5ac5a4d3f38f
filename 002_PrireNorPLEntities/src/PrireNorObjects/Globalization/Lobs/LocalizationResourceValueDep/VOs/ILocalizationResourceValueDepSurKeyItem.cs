using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs
{
    /// <summary>
    /// Object to get IDCulture by LanguageCode.
    /// </summary>
    public interface ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// A plain int; the interface does not say what 0 means.
        /// </summary>
        int Value { get; set; }
    }
}

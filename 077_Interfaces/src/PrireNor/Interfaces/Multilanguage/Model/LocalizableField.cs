namespace Prirenor.Interfaces.Multilanguage.Model
{
    /// <summary>
    /// Column of a table whose values are localized.
    /// </summary>
    public class LocalizableField
    {
        /// <summary>
        ///     The table field name
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        ///     The field name metadata
        /// </summary>
        public string NameMetadata { get; set; }
        /// <summary>
        ///     The i18n table rows value Id
        /// </summary>
        public int idLgMetadata { get; set; }

    }
}

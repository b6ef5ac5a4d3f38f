namespace Prirenor.Metadata.Multilanguage
{
    /// <summary>
    /// Where a language services facade keeps the translations.
    /// </summary>
    public enum LanguagePersistenceType
    {
        /// <summary>The entity values of the application tables.</summary>
        Entity,

        /// <summary>The catalog services.</summary>
        CatalogServices,

        /// <summary>The precalculated resources kept by the application.</summary>
        Internal,

        /// <summary>The database tables.</summary>
        DB
    }
}

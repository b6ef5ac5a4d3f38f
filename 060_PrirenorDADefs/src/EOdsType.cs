namespace Prirenor.DA.Defs
{
    /// <summary>
    /// The operational data store (ODS) a query reads from; the ODS data provider factory of the
    /// query engine (096) maps each kind to its database settings.
    /// </summary>
    public enum EOdsType
    {
        Default,
        Analysis,
        Query,
        ProcessAnalytics,
        Data,
        PrireNorDb,
        BASE,
        Runtime,
        System,
        PostgreSQL,
        Read,
        RE,
        Task,
        // The development ODS the web services (072) and 087 name
        Development
    }
}

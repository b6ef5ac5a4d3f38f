namespace Prirenor.Settings
{
    /// <summary>
    /// Emurator that define the Prirenor aplication for settings
    /// </summary>
    public enum ePrireNorApplication
    {
        /// <summary>
        /// Numbers are explicit, so reordering members keeps stored values stable.
        /// </summary>
        Web = 1,
        Scheduler = 2,
        Studio = 3,
        ManagementConsole = 4,
        ServerOperationsService = 5,
        /// <summary>
        /// Unknown sits apart at 99, leaving room for new applications.
        /// </summary>
        Unknown = 99,
        // Used by the entity manager's data provider factory; the number is chosen clear of the others.
        Webservice = 6,
        // Contexts in which the web app registers placeholder services (025 DummyModule).
        BPMONLINE = 7,
        DCMS = 8
    }
}

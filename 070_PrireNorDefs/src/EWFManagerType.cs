namespace PrireNor.Defs
{
    /// <summary>
    /// Starts at one, so a default zero value is not a defined manager type.
    /// </summary>
    public enum EWFManagerType
    {
        PrireNor = 1,
		WFSQLServer = 2,
		WFExchangeServer = 3,
		// Manager kinds 017's CWFManagerFactory switches on (it gives none for them)
		FORMULATOR = 4,
		SIMULATOR = 5,
    }
}

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Which case states a generated query covers; None selects neither open nor closed cases.
    /// </summary>
    internal enum CasesType  // This helps to use the process types in a simple way. 
    {
        OpenOnly,
        ClosedOnly,
        Both,
        None
    }
}

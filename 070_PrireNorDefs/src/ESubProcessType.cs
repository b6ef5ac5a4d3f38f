namespace PrireNor.Defs
{
    /// <summary>
    /// None is three rather than zero, so a default zero value is not None.
    /// </summary>
    public enum ESubProcessType
    {
        Integrated = 1,
        StandAlone = 2,
        None = 3,
        // Kinds of subprocess 017 (the workflow engine) creates
        TASK = 4,
        ANY_VALID = 5,
        MESSAGE_EVENT = 6,
        SIGNAL_EVENT = 7,
        OneInstanceNotBlocking = 8,
        Wait = 9,
        // Subprocess kinds the web services (072 CaseHandlerFacade, CasesAssembler) test
        Thread = 10,
        Adhoc = 11,
        Default = 12,
    }
}

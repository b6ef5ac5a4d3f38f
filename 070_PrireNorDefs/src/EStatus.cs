namespace PrireNor.Defs
{
    /// <summary>
    /// All is a filter value that selects both states, not a state an item can hold itself.
    /// </summary>
    public enum EStatus
    {
        Active = 1,
        Inactive = 2,
        All = 3,
        // Process definitions not yet published (072 SmartInboxHandlerFacade)
        Draft = 4,
    }
}

namespace PrireNor.Scheduler.Bots
{
    /// <summary>
    /// Status names of a ResponseRpaCheck, as the RPA managers (039) write them; compared by name.
    /// </summary>
    public enum ResponseStatus
    {
        Successful,
        Error,
        Pending
    }

    /// <summary>
    /// RPA provider names, as a bot step's "rpaProvider" value holds them (see 039's RPAFacade); compared by name.
    /// </summary>
    public enum Provider
    {
        UiPath,
        AAE,
        BluePrism
    }
}

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Email protocol and polling interval in minutes for account browsing.
    /// </summary>
    public interface IEmailAccountBrowserConfiguration
    {
        string EmailProtocol { get; }

        int IntervalInMinutes { get; }
    }
}

/*
 * Email account browser settings: the protocol name and an interval in minutes.
 */
namespace PrireNor.Scheduler
{
    public interface IEmailAccountBrowserConfiguration
    {
        string EmailProtocol { get; set; }

        int IntervalInMinutes { get; set; }
    }
}

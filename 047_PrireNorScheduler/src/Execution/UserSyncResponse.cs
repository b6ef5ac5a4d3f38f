/*
 * Declares UserSyncResponse, a public class with no members.
 */
namespace PrireNor.Scheduler.Execution
{
    public class UserSyncResponse
    {
    }
}

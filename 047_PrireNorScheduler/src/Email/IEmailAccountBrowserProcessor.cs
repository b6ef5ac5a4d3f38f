/*
 * One email browsing operation that takes a callback from int to bool.
 */
using System;

namespace PrireNor.Scheduler.Email
{
    public interface IEmailAccountBrowserProcessor
    {
        void BrowseEmail(Func<int,bool> RegisterService);
    }
}

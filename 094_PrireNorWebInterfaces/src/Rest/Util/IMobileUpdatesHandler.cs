/*
 * Returns mobile updates for a device string as string key-value pairs.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Rest.Util
{
    public interface IMobileUpdatesHandler
    {
        Dictionary<string, string> GetMobileUpdates(string device);
    }
}

/*
 * Declares storing a state object under a string key.
 */
using PrireNor.Render.Util;

namespace PrireNor.Render.JQuery.Facade
{
    internal interface IOperationalCache
    {
        void PushState(string key, object data);
    }
}

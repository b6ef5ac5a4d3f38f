using PrireNor.Log.Attributes;
using PrireNor.Util;
using Prirenor.Configuration;
using Prirenor.DataServices.QueryEngine;
using Prirenor.DA;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Handler for entity events.
    /// </summary>
    public delegate void EntityEventHandler(Prirenor.EntityManager.EntityManager.Listener.EntityEventArgs a);
}

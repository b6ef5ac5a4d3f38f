/*
 * Declares the delegate type for handlers that receive one entity event's arguments.
 */
using PrireNor.Util;
using PrireNor.Configuration;
using Prirenor.DA;

namespace PrireNor.EntityManager
{
    public delegate void EntityEventHandler(Prirenor.EntityManager.EntityManager.Listener.EntityEventArgs a);
}

/*
 * AddBindings accepts object-keyed type maps; Build returns a MapProviderGenerator for the given
 * factory interface.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    internal interface IMapProviderBuilder
    {
        void AddBindings(Dictionary<object, Type> keyTypeMap);
        MapProviderGenerator Build(Type factoryInterface);
    }
}

/*
 * AddBindings takes object-keyed type maps; Build returns a MapAssistedFactoryGenerator for a
 * given interface type.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories
{
    internal interface IMapAssistedFactoryBuilder
    {
        void AddBindings(Dictionary<object, Type> keyTypeMap);
        MapAssistedFactoryGenerator Build(Type mapFactoryInterface);
    }
}

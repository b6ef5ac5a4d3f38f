/*
 * Declares a lookup from an optional version number to a serializer factory.
 */
using System;

namespace PrireNor.DataServices.Rules.Policies
{
    public interface ISerializerFactoryManager
    {
        ISerializerFactory GetSerializerFactory(Nullable<int> version);
    }
}

/*
 * Defines creating a provider of type T, from an assembly name or a Type, checking a type's
 * interface, and initializing it from HybridDictionary metadata.
 */
using System;
using System.Collections.Specialized;

namespace PrireNor.EntityManager
{
    internal interface IProviderInstantionFacade<T>
    {
        T CreatePredefinedVirtualProvider(string assemblyName);
        T CreateCustomVirtualProvider(Type tClass);
        bool ImplementsInterface(Type providerType);
        void InitalizeProvider(T provider, HybridDictionary metadata);
    }
}

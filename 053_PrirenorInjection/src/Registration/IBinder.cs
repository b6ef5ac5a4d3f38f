/*
 * Registration overloads come in generic and Type-based forms; the generic ones enforce through
 * the where TTo : TFrom constraint that the implementation is assignable, which the Type-based
 * ones can't check at compile time.
 */
using System;
using System.Reflection;
using Prirenor.Injection.Attributes;

namespace Prirenor.Injection.Registration
{
    /// <summary>
    /// Interface containing methods for registering (aka binding) types, instances and factories into the DI system.
    /// </summary>
    public interface IBinder
    {
        void RegisterType<T>();

        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// The overloads without a lifetime argument leave the scope choice to the implementation.
        /// </summary>
        void RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom;

        void RegisterType(Type t);

        void RegisterType(Type from, Type to);

        void RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType);

        void RegisterInstance<TFrom>(TFrom instance);

        void RegisterInstance(Type from, object instance);

        void RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces);

        void RegisterFactory<TFrom, TTo>() where TTo : TFrom;
    }
}

using System;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;

namespace Prirenor.DependencyInjector
{
    /// <summary>
    /// Gives typed generic overloads on top of the type-based operations each engine must supply.
    /// </summary>
    public abstract class InjectorBase
    {
        public abstract void RegisterType(Type t);

        public abstract void RegisterType(Type from, Type to);

        public abstract void RegisterType(Type @from, Type to, LifetimeScopeType lifetimeScopeType);

        public abstract void RegisterInstance(Type t, object instance);

        public abstract object Resolve(Type t);

        /// <summary>
        /// Each assisted function sets one property on the resolved instance after construction;
        /// see the implementing class for how the property is named.
        /// </summary>
        public abstract object Resolve(Type t, params Func<object, object>[] assistedFields);

        /// <inheritdoc />
        /// <summary>
        ///     Registers the specified concrete type.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         This method is a functional wrapper for <see cref="RegisterType(System.Type)" />.
        ///     </para>
        /// </remarks>
        public void RegisterType<T>() => RegisterType(typeof(T));

        /// <inheritdoc />
        public void RegisterType<TFrom, TTo>() where TTo : TFrom => RegisterType(typeof(TFrom), typeof(TTo));

        /// <inheritdoc />
        public void RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom =>
            RegisterType(typeof(TFrom), typeof(TTo), lifetimeScopeType);

        /// <inheritdoc />
        public void RegisterInstance<TInterface>(TInterface instance) => RegisterInstance(typeof(TInterface), instance);

        /// <inheritdoc />
        public T Resolve<T>() => (T) Resolve(typeof(T));

        /// <inheritdoc />
        public T Resolve<T>(params Func<object, object>[] assistedFields) =>
            (T) Resolve(typeof(T), assistedFields);
    }
}

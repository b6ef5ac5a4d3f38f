/*
 * Gathers bindings from an abstract type, optionally qualified by an attribute type or an
 * attribute instance, to a concrete type, and passes them to an AssistedInitializerProvider for an
 * interface deriving from IAssistedInjectionInitializer. Each public Implement overload checks at
 * run time what no generic constraint covers. It then builds an AnnotatedTypeKey through a private
 * ImplementInternal overload and ends in one method that stores the pair and returns the builder
 * for chaining. Build checks the interface and hands over the same dictionary instance, so later
 * Implement calls still reach the provider.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod
{
    public class AssistedInitializerBuilder
    {
        /// <summary>
        /// Maps each source key to its concrete type. Two keys count as the same binding when
        /// AnnotatedTypeKey's equality says so.
        /// </summary>
        readonly Dictionary<AnnotatedTypeKey, Type> _bindings;

        public AssistedInitializerBuilder()
        {
            _bindings = new Dictionary<AnnotatedTypeKey, Type>();
        }

        #region implement without annotations

        public AssistedInitializerBuilder Implement<TFrom, TTo>()
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), typeof(TTo));
        }

        public AssistedInitializerBuilder Implement(Type from, Type to)
        {
            // With Type arguments there is no TTo : TFrom constraint, so the relation between the
            // two types is checked here at run time.
            Check.IsAssignableTo(from, to, "from");

            return ImplementInternal(from, to);
        }

        AssistedInitializerBuilder ImplementInternal(Type source, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source), target);
        }

        #endregion
        #region implement with annotation type

        public AssistedInitializerBuilder Implement<TFrom, TAnnotation, TTo>()
            where TAnnotation : Attribute
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), typeof(TAnnotation), typeof(TTo));
        }

        public AssistedInitializerBuilder Implement(Type from, Type annotationType, Type to)
        {
            Check.IsAssignableTo(from, to, "from");
            // Run-time counterpart of the TAnnotation : Attribute constraint on the generic
            // overload.
            Check.IsAssignableTo<Attribute>(annotationType, "annotationType");

            return ImplementInternal(from, annotationType, to);
        }

        AssistedInitializerBuilder ImplementInternal(Type source, Type annotationType, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source, annotationType), target);
        }

        #endregion
        #region implement with annotation instance

        public AssistedInitializerBuilder Implement<TFrom, TTo>(Attribute annotation)
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), annotation, typeof(TTo));
        }

        /// <summary>
        /// The attribute instance itself becomes part of the key, so matching later depends on how
        /// AnnotatedTypeKey compares instances.
        /// </summary>
        public AssistedInitializerBuilder Implement(Type from, Attribute annotation, Type to)
        {
            Check.IsAssignableTo(from, to, "from");

            return ImplementInternal(from, annotation, to);
        }

        AssistedInitializerBuilder ImplementInternal(Type source, Attribute annotationInstance, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source, annotationInstance), target);
        }

        #endregion

        internal AssistedInitializerBuilder ImplementInternal(AnnotatedTypeKey sourceKey, Type target)
        {
            // Dictionary.Add throws ArgumentException when an equal key is already present, so
            // rebinding the same source key on one builder fails at once.
            _bindings.Add(sourceKey, target);
            return this;
        }

        #region building

        public AssistedInitializerProvider Build<TInitializerInterface>()
            where TInitializerInterface : class, IAssistedInjectionInitializer
        {
            return BuildInternal(typeof(TInitializerInterface));
        }

        public AssistedInitializerProvider Build(Type initializerInterface)
        {
            return BuildInternal(initializerInterface);
        }

        AssistedInitializerProvider BuildInternal(Type initializerInterface)
        {
            // Both Build overloads reach these checks; the generic one already satisfies them
            // through its constraint.
            Check.IsAssignableTo<IAssistedInjectionInitializer>(initializerInterface);
            Check.IsInterface(initializerInterface);

            // No check on how many bindings exist is made here, so even an empty builder can build
            // a provider.
            return new AssistedInitializerProvider(initializerInterface, _bindings);
        }

        #endregion
    }
}

/*
 * Collects bindings from an abstract type, optionally qualified by an attribute type or an
 * attribute instance, to a concrete type, and then hands them to an AssistedFactoryProvider for a
 * chosen factory interface. Each public Implement overload goes through a private
 * ImplementInternal overload that wraps its arguments in an AnnotatedTypeKey. All of these end in
 * one method that stores the pair and returns the builder, so calls can be chained. Build checks
 * the factory interface and passes the binding dictionary itself, not a copy, so Implement calls
 * made after Build still change what that provider sees.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.MapAssistedFactory;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor
{
    public class AssistedFactoryBuilder
    {
        /// <summary>
        /// Maps each source key to the concrete type that the generated factory will construct.
        /// Keys are told apart by AnnotatedTypeKey's own equality.
        /// </summary>
        readonly Dictionary<AnnotatedTypeKey, Type> _bindings;

        public AssistedFactoryBuilder()
        {
            _bindings = new Dictionary<AnnotatedTypeKey, Type>();
        }

        #region implement without annotations

        public AssistedFactoryBuilder Implement<TFrom, TTo>()
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), typeof(TTo));
        }

        public AssistedFactoryBuilder Implement(Type from, Type to)
        {
            // The Type overload has no TTo : TFrom constraint, so it runs this check at run time
            // before storing the binding.
            Check.IsAssignableTo(from, to, "from");

            return ImplementInternal(from, to);
        }

        AssistedFactoryBuilder ImplementInternal(Type source, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source), target);
        }

        #endregion
        #region implement with annotation type

        public AssistedFactoryBuilder Implement<TFrom, TAnnotation, TTo>()
            where TAnnotation : Attribute
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), typeof(TAnnotation), typeof(TTo));
        }

        public AssistedFactoryBuilder Implement(Type from, Type annotationType, Type to)
        {
            Check.IsAssignableTo(from, to, "from");
            // Stands in for the TAnnotation : Attribute constraint that the generic overload gets
            // at compile time.
            Check.IsAssignableTo<Attribute>(annotationType, "annotationType");

            return ImplementInternal(from, annotationType, to);
        }

        AssistedFactoryBuilder ImplementInternal(Type source, Type annotationType, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source, annotationType), target);
        }

        #endregion
        #region implement with annotation instance

        public AssistedFactoryBuilder Implement<TFrom, TTo>(Attribute annotation)
            where TTo : TFrom
        {
            return ImplementInternal(typeof(TFrom), annotation, typeof(TTo));
        }

        public AssistedFactoryBuilder Implement(Type from, Attribute annotation, Type to)
        {
            Check.IsAssignableTo(from, to, "from");

            return ImplementInternal(from, annotation, to);
        }

        AssistedFactoryBuilder ImplementInternal(Type source, Attribute annotationInstance, Type target)
        {
            return ImplementInternal(AnnotatedTypeKey.Create(source, annotationInstance), target);
        }

        #endregion

        internal AssistedFactoryBuilder ImplementInternal(AnnotatedTypeKey sourceKey, Type target)
        {
            // Dictionary.Add throws ArgumentException if an equal key is already bound, so each
            // source key can be bound only once per builder.
            _bindings.Add(sourceKey, target);
            return this;
        }

        #region building
        
        public AssistedFactoryProvider Build<TFactoryInterface>()
            where TFactoryInterface : class, IAssistedInjectionFactory
        {
            return BuildInternal(typeof(TFactoryInterface));
        }

        public AssistedFactoryProvider Build(Type factoryInterface)
        {
            return BuildInternal(factoryInterface);
        }

        AssistedFactoryProvider BuildInternal(Type factoryInterface)
        {
            // Both Build overloads reach these checks; the Type overload has no generic constraint
            // to catch a wrong type earlier.
            Check.IsAssignableTo<IAssistedInjectionFactory>(factoryInterface);
            Check.IsInterface(factoryInterface);

            // The provider later demands exactly one binding when it builds the factory, so a
            // builder passed to Build should hold exactly one Implement call.
            return new AssistedFactoryProvider(factoryInterface, _bindings);
        }

        #endregion

    }
}

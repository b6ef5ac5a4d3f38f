/*
 * Builds the lookup that the injection factory base uses to create ASHX handlers: each binding
 * listed in AshxHandlersTypes is keyed by its own Type, so a handler is found through the type it
 * binds to.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Web.RestServices.Framework.AshxRedirection.AshxResources.Interfaces;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;

namespace PrireNor.Web.Services.AshxRedirection
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class AshxHandlersFactory : FactoryBase<Type, IAshxHandler>, IAshxHandlersFactory
    {
        public AshxHandlersFactory(IDependencyInjector inyector)
            : base(inyector)
        {
        }

        /// <summary>
        /// The map is rebuilt on every read, and Dictionary.Add throws if two bindings share a
        /// Type.
        /// </summary>
        protected override Dictionary<Type, TypeBinding<IAshxHandler>> Types => GetKeyTypeMapping();

        private Dictionary<Type, TypeBinding<IAshxHandler>> GetKeyTypeMapping()
        {
            var keyTypeMap = new Dictionary<Type, TypeBinding<IAshxHandler>>();
            AshxHandlersTypes.HandlerTypes.ForEach(handlerType => keyTypeMap.Add(handlerType.Type, handlerType));
            return keyTypeMap;
        }
    }
}

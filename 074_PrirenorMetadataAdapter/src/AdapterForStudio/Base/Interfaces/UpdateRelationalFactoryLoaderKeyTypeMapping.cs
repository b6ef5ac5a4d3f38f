/*
 * Transient factory that chooses an IUpdateRelational implementation from an adapter action's
 * type. AdapterAction is bound to CreateRelationalScriptForAdapter, and PostDeployAdapterAction is
 * bound to PostDeployAdapterActionUpdateRelational. Instances are created through the injector
 * passed to the base factory.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class UpdateRelationalFactoryLoaderKeyTypeMapping : FactoryBase<Type, IUpdateRelational>, IUpdateRelationalFactory
    {
        public UpdateRelationalFactoryLoaderKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        #region FactoryBase members

        /// <summary>
        /// Get types
        /// </summary>
        protected override Dictionary<Type, Injection.Factories.Bind.TypeBinding<IUpdateRelational>> Types
        {
            get
            {                

                // A new dictionary is built on every read of Types, so callers never share or
                // modify one mapping instance.
                return new Dictionary<Type, Injection.Factories.Bind.TypeBinding<IUpdateRelational>>()
                {
                     {typeof(AdapterAction), Bind.To<CreateRelationalScriptForAdapter>() }
                    ,{typeof(PostDeployAdapterAction), Bind.To<PostDeployAdapterActionUpdateRelational>() }
                };            
            }
        }


        #endregion
    }
}

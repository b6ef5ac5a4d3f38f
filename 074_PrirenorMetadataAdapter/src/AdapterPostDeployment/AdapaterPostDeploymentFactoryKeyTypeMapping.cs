/*
 * Maps five adapter types, each keyed by its own Type and bound to that same concrete class, for
 * the FactoryBase the class derives from. The injector given to the constructor is passed straight
 * to that base class. The class is registered as a transient default implementation, so each
 * resolution gets a new factory.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Process;


namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    class AdapaterPostDeploymentFactoryKeyTypeMapping : FactoryBase<Type, IAdapter>, IAdapterFactory
    {
        public AdapaterPostDeploymentFactoryKeyTypeMapping(Injection.IDependencyInjector injector)
            : base(injector)
        {
            
        }

        /// <summary>
        /// Builds a new dictionary on every read, so no caller can change a table another caller
        /// sees. Adding an adapter means adding one entry whose key and binding target are the same
        /// type.
        /// </summary>
        protected override Dictionary<Type, TypeBinding<IAdapter>> Types
        {
            get
            {
                return new Dictionary<Type, TypeBinding<IAdapter>>
			    {
                    { typeof(CalendarAdapter),                          Bind.To<CalendarAdapter>()                          },
                    { typeof(EntityAdapter),                            Bind.To<EntityAdapter>()                            },
                    { typeof(ApplicationsAndCategoriesAdapter),         Bind.To<ApplicationsAndCategoriesAdapter>()         },
                    { typeof(ScopeDefinitionAdapter),                   Bind.To<ScopeDefinitionAdapter>()                   },
                    { typeof(ProcessAdapter),                           Bind.To<ProcessAdapter>()                           }
			    };
            }
        }
    }
}

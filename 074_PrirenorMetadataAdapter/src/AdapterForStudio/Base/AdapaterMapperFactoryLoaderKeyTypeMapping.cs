/*
 * Supplies the table that ties each catalog entity type to the mapper class that adapts it, for
 * the Type-keyed FactoryBase this class extends. It registers itself as the default
 * IAdapterMapperFactory within a lifetime scope. The injector handed to the constructor goes
 * straight to the base.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.Mappers;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class AdapaterMapperFactoryLoaderKeyTypeMapping : FactoryBase<Type, IAdapterMapper<IRelationalObject>>,  IAdapterMapperFactory
    {
        public AdapaterMapperFactoryLoaderKeyTypeMapping(Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<Type, Bind.TypeBinding<IAdapterMapper<IRelationalObject>>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types. A type that is not one of
                // these four keys has no mapper here.
                return new Dictionary<Type, Bind.TypeBinding<IAdapterMapper<IRelationalObject>>>
                {
                    {typeof(Holidays), Bind.To<HolidaysMapper>()},
                    {typeof(WorkCalendar), Bind.To<WorkCalendarMapper>()},
                    {typeof(Scopes.ScopeAttribute), Bind.To<AdapterForStudio.ScopeDefinition.Mappers.ScopeDefinitionMapper>()},
                    {typeof(Scopes.ScopeItemDefinition), Bind.To<AdapterForStudio.ScopeDefinition.Mappers.ScopeDefinitonItemMapper>()},
                };
            }
        }
    }
}

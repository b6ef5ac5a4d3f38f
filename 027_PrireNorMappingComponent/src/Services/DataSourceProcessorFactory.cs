/*
 * Maps each DataSourceProcessors key to the processor class the injection factory builds for it,
 * so callers pick a processor by key instead of by type. Seven keys are bound: the Prirenor and
 * external-system sources and five functions (concatenation, constant string, constant number,
 * substring and date formatting). Instances are transient, and the map is rebuilt each time Types
 * is read.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DataSourceProcessorFactory : FactoryBase<DataSourceProcessors, IDataSourceProcessor>, IDataSourceProcessorFactory
    {
        /// <summary>
        /// The injector is passed unchanged to FactoryBase.
        /// </summary>
        public DataSourceProcessorFactory(IDependencyInjector inyector) : base(inyector)
        {
        }

        protected override Dictionary<DataSourceProcessors, TypeBinding<IDataSourceProcessor>> Types
        {
            get
            {
                // Each key may appear only once, because a Dictionary initializer throws
                // ArgumentException on a repeated key, so a new processor needs its own
                // DataSourceProcessors member. A key left out of this map has no binding.
                return new Dictionary<DataSourceProcessors, TypeBinding<IDataSourceProcessor>>
                           {
                               {
                                   DataSourceProcessors.PrirenorSource,
                                   Bind.To<PrirenorDataSourceProcessor>()
                               },
                               {
                                   DataSourceProcessors.ExternSystemSource,
                                   Bind.To<ExternSystemDataSourceProcessor>()
                               },

                               {
                                   DataSourceProcessors.ConcatFunction,
                                   Bind.To<ConcatFunctionDataSourceProcessor>()
                               },

                               {
                                   DataSourceProcessors.ConstantStringFunciton,
                                   Bind.To<ConstantStringFunctionDataSourceProcessor>()
                               },

                               {
                                   DataSourceProcessors.ConstantNumberFunciton,
                                   Bind.To<ConstantNumberFunctionDataSourceProcessor>()
                               },

                               {
                                   DataSourceProcessors.SubstringFunction,
                                   Bind.To<SubstringFunctionDataSourceProcessor>()
                               },

                               {
                                   DataSourceProcessors.FormatDate,
                                   Bind.To<FormatDateFunctionDataSourceProcessor>()
                               }
                           };
            }
        }
    }
}

/*
 * Maps each DataSourceProcessors value to the IDataSourceProcessor class that handles it, through
 * the injection library's FactoryBase. DataSourceProcessorMapService chooses the key, and the
 * Concat and Substring processors ask this factory for the processor of each upstream operand.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
namespace PrireNor.WFES.Util.MapInfoService
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DataSourceProcessorFactory : FactoryBase<DataSourceProcessors, IDataSourceProcessor>, IDataSourceProcessorFactory
    {

        public DataSourceProcessorFactory(Prirenor.Injection.IDependencyInjector inyector) : base(inyector)
        {
        }

        /// <summary>
        /// Because this property is expression-bodied, every read builds a new dictionary. Only
        /// these five keys are bound, and DataSourceProcessors.None has no entry.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<DataSourceProcessors, Bind.TypeBinding<IDataSourceProcessor>> Types =>
            new System.Collections.Generic.Dictionary<DataSourceProcessors, Bind.TypeBinding<IDataSourceProcessor>>()
        {
            {DataSourceProcessors.PrirenorSource, Bind.To<PrirenorDataSourceProcessor>()},
            {DataSourceProcessors.ExternSystemSource, Bind.To<ExternSystemDataSourceProcessor>()},
            {DataSourceProcessors.ConcatFunction, Bind.To<ConcatFunctionDataSourceProcessor>()},
            {DataSourceProcessors.ConstantFunciton, Bind.To<ConstantFunctionDataSourceProcessor>()},
            {DataSourceProcessors.SubstringFunction, Bind.To<SubstringFunctionDataSourceProcessor>()}
        };
    }
}

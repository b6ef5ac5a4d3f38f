/*
 * A factory that picks the gateway JSON mapper by ElementType. Exclusive, parallel and event-based
 * gateways share the mapper that only applies default runtime properties. Inclusive and complex
 * gateways each get their own mapper. Instances come from the injector passed to FactoryBase, and
 * the factory is registered as a singleton.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    /// <summary>
    /// Creates instances of <see cref="IGatewayJsonObjectToRelationalMapper"/> using <see cref="ElementType"/>
    /// as an injection factory key.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GatewayToRelationalMapperFactoryKeyTypeMapping
        : FactoryBase<ElementType, IGatewayJsonObjectToRelationalMapper>, IGatewayToRelationalMapperFactory
    {
        public GatewayToRelationalMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Only these five ElementType values have a binding; GatewayToRelationalMapper uses the
        /// parsed elementType as the key. Because the property is expression-bodied, the dictionary
        /// is rebuilt on each read.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<ElementType, TypeBinding<IGatewayJsonObjectToRelationalMapper>> Types => new System.Collections.Generic.Dictionary<ElementType, TypeBinding<IGatewayJsonObjectToRelationalMapper>>
        {
            {ElementType.ExclusiveGateway, Bind.To<GatewayWithoutRuntimePropertiesToRelationalMapper>()},
            {ElementType.ParallelGateway, Bind.To<GatewayWithoutRuntimePropertiesToRelationalMapper>()},
            {ElementType.EventBasedGateway, Bind.To<GatewayWithoutRuntimePropertiesToRelationalMapper>()},
            {ElementType.InclusiveGateway, Bind.To<InclusiveGatewayRuntimePropertiesToRelationalMapper>()},
            {ElementType.ComplexGateway, Bind.To<ComplexGatewayRuntimePropertiesToRelationalMapper>()},
        };
    }
}

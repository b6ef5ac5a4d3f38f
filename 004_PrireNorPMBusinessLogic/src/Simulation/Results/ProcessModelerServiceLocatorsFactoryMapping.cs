using PrireNor.Commons.DependencyInjection.DependencyInjector.Attributes;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Tye type mapping
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(string), BaseType = typeof(IElementSpecificsStatisticsMapper), MapProviderType = typeof(IElementStatisticsMapperFactory))]
    internal class ProcessModelerServiceLocatorsFactoryMapping : IKeyTypeMapping<string, IElementSpecificsStatisticsMapper>
    {
        /// <summary>
        /// Implements the GetKeyTypeMapping method from the IKeyTypeMapping interface that will create a 
        /// KeyTypeMapping for the key type string. This map defines the class types to be used per key instance.
        /// </summary>
        public KeyTypeMap<string, IElementSpecificsStatisticsMapper> GetKeyTypeMapping()
        {
            //the service mapping map
            KeyTypeMap<string, IElementSpecificsStatisticsMapper> typeMap = new KeyTypeMap<string, IElementSpecificsStatisticsMapper>();
            // Keys are matched against element type names exactly as written here, so their mixed
            // casing ("StartEvent" but "intermediateEvent", "Task" but "serviceTask") has to stay
            // as it is; a recased key would no longer match its element type.
            typeMap.Add<StartEventStatisticsMapper>("StartEvent", Commons.TypeBindings.Bind.To<StartEventStatisticsMapper>());
            // Every intermediate event variant, catch or throw, is bound to the same
            // IntermediateEventStatisticsMapper, so a new intermediate event type needs its own
            // key here to be resolved at all.
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateEvent", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventTimer", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventSignal", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateEventLink", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventMessage", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventCompensation", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventEscalation", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventConditional", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventSignal", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventMessage", Commons.TypeBindings.Bind.To<IntermediateEventStatisticsMapper>());
            // All end event variants, including terminate, error and cancel, share
            // EndEventStatisticsMapper; they differ only in the key.
            typeMap.Add<EndEventStatisticsMapper>("EndEvent", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventTerminate", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventMessage", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventSignal", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventCompensation", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventEscalation", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventError", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventCancel", Commons.TypeBindings.Bind.To<EndEventStatisticsMapper>());
            // Plain, service, send and receive tasks all resolve to TaskStatisticsMapper.
            typeMap.Add<TaskStatisticsMapper>("Task", Commons.TypeBindings.Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("serviceTask", Commons.TypeBindings.Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("sendTask", Commons.TypeBindings.Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("receiveTask", Commons.TypeBindings.Bind.To<TaskStatisticsMapper>());
            // Split and join junctions of every gateway kind, including the event-based splits,
            // resolve to GatewayStatisticsMapper, so this mapping never separates splits from
            // joins.
            typeMap.Add<GatewayStatisticsMapper>("XORSplitJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("XORJoinJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDSplitJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDJoinJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ORSplitJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ORJoinJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("XOREventSplitJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDEventSplitJunction", Commons.TypeBindings.Bind.To<GatewayStatisticsMapper>());
            // Process and resource are not diagram flow nodes, yet they are looked up by key in
            // this same map.
            typeMap.Add<ProcessStatisticsMapper>("process", Commons.TypeBindings.Bind.To<ProcessStatisticsMapper>());
            typeMap.Add<ResourceStatisticsMapper>("resource", Commons.TypeBindings.Bind.To<ResourceStatisticsMapper>());

            // Each key is added once, so one element type name never points to two mappers. The
            // map is built fresh on every call, and the container takes the key type, base type
            // and factory from the class attribute.
            return typeMap;
        }
    }
}

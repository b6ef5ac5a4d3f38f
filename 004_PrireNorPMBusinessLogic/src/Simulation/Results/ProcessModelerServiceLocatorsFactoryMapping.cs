/*
 * Builds the lookup that ties element-type names, given as strings, to the statistics mapper class
 * that handles each kind of element. The attribute on the class registers it as the default
 * string-keyed mapping for the IElementStatisticsMapperFactory provider, with
 * IElementSpecificsStatisticsMapper as the base type every entry must satisfy. GetKeyTypeMapping
 * creates a new KeyTypeMap on each call, fills it and returns it. The map holds thirty-three keys
 * spread over six mapper types, so many variants of one element kind share a single mapper.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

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
            // Start events have a single key. On every line here, the generic argument to Add and
            // the Bind.To target name the same mapper class.
            typeMap.Add<StartEventStatisticsMapper>("StartEvent", Bind.To<StartEventStatisticsMapper>());
            // All ten intermediate-event keys, from the plain event through the catch, throw and
            // link variants, resolve to IntermediateEventStatisticsMapper. These keys begin with a
            // lower-case letter, unlike StartEvent and the EndEvent keys, and they are stored
            // exactly as written.
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateEvent", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventTimer", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventSignal", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateEventLink", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventMessage", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventCompensation", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventEscalation", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateCatchEventConditional", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventSignal", Bind.To<IntermediateEventStatisticsMapper>());
            typeMap.Add<IntermediateEventStatisticsMapper>("intermediateThrowEventMessage", Bind.To<IntermediateEventStatisticsMapper>());
            // The eight end-event keys cover the plain event and its terminate, message, signal,
            // compensation, escalation, error and cancel forms, and all of them use
            // EndEventStatisticsMapper.
            typeMap.Add<EndEventStatisticsMapper>("EndEvent", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventTerminate", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventMessage", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventSignal", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventCompensation", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventEscalation", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventError", Bind.To<EndEventStatisticsMapper>());
            typeMap.Add<EndEventStatisticsMapper>("EndEventCancel", Bind.To<EndEventStatisticsMapper>());
            // Plain, service, send and receive tasks share TaskStatisticsMapper, so any statistics
            // those task kinds need are produced by the same class.
            typeMap.Add<TaskStatisticsMapper>("Task", Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("serviceTask", Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("sendTask", Bind.To<TaskStatisticsMapper>());
            typeMap.Add<TaskStatisticsMapper>("receiveTask", Bind.To<TaskStatisticsMapper>());
            // Eight junction keys go to GatewayStatisticsMapper: the XOR, AND and OR splits and
            // joins, plus the two event-based splits, which have no join counterpart here.
            typeMap.Add<GatewayStatisticsMapper>("XORSplitJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("XORJoinJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDSplitJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDJoinJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ORSplitJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ORJoinJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("XOREventSplitJunction", Bind.To<GatewayStatisticsMapper>());
            typeMap.Add<GatewayStatisticsMapper>("ANDEventSplitJunction", Bind.To<GatewayStatisticsMapper>());
            // The process as a whole and resources each get their own mapper, keyed in all lower
            // case.
            typeMap.Add<ProcessStatisticsMapper>("process", Bind.To<ProcessStatisticsMapper>());
            typeMap.Add<ResourceStatisticsMapper>("resource", Bind.To<ResourceStatisticsMapper>());

            // The caller receives the filled map. A key not added above has no mapper in it.
            return typeMap;
        }
    }
}

/*
 * Translates element type names from the JSON into the integer task type codes stored in task
 * rows. Plain tasks are matched by a fixed switch. Gateways are matched by a lookup table keyed on
 * both element type and gateway direction, since one gateway kind can map to a different code for
 * one direction. Unknown task names give null, but an unmatched gateway pair gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class TaskTypeMapper : ITaskTypeMapper
    {
        public int? GetTaskTypeFromString(string taskType)
        {
            // Matching is exact and case-sensitive; a null or unlisted string reaches default and
            // returns null.
            switch (taskType)
            {
                case "User": return 2;
                case "Conditional": return 43;
                case "Service": return 3;
                case "Send": return 37;
                case "Script": return 40;
                case "Receive": return 38;
                case "Manual": return 39;
                // SubProcess falls through to Transaction, so both give 10.
                case "SubProcess": 
                case "Transaction": return 10;
                case "CallActivity": return 7;
                case "MultiInstance": return 14;
                case "Singleton": return 21;
                default: return null;
            }
        }

        public int? GetGatewayTaskTypeFromTypeAndDirection(string taskType, string gatewayDirection)
        {
            // Both strings must equal the ToString of an ElementType and a GatewayDirection value;
            // for example, ("ExclusiveGateway", "Converging") gives 9. The selected values are
            // int, so FirstOrDefault returns 0 on no match and the result is never null.
            return _gatewayTaskTypes.Where(g => g.Item2 == taskType && g.Item3 == gatewayDirection).Select(g => g.Item1).FirstOrDefault();
        }

        /// <summary>
        /// Each of the five gateway types appears once with each of the four directions, so each
        /// pair has exactly one code and row order does not matter. Event-based gives 19
        /// everywhere. Exclusive and parallel change code only when converging, while complex and
        /// inclusive change only when diverging.
        /// </summary>
        private readonly List<Tuple<int, string, string>> _gatewayTaskTypes = new List<Tuple<int, string, string>>
        {
            new Tuple<int, string, string>(16, ElementType.ExclusiveGateway.ToString(), GatewayDirection.Unspecified.ToString()),
            new Tuple<int, string, string>(16, ElementType.ExclusiveGateway.ToString(), GatewayDirection.Mixed.ToString()),
            new Tuple<int, string, string>(16, ElementType.ExclusiveGateway.ToString(), GatewayDirection.Diverging.ToString()),
            new Tuple<int, string, string>(9, ElementType.ExclusiveGateway.ToString(), GatewayDirection.Converging.ToString()),
            new Tuple<int, string, string>(15, ElementType.ParallelGateway.ToString(), GatewayDirection.Unspecified.ToString()),
            new Tuple<int, string, string>(15, ElementType.ParallelGateway.ToString(), GatewayDirection.Mixed.ToString()),
            new Tuple<int, string, string>(15, ElementType.ParallelGateway.ToString(), GatewayDirection.Diverging.ToString()),
            new Tuple<int, string, string>(4, ElementType.ParallelGateway.ToString(), GatewayDirection.Converging.ToString()),
            new Tuple<int, string, string>(13, ElementType.ComplexGateway.ToString(), GatewayDirection.Unspecified.ToString()),
            new Tuple<int, string, string>(13, ElementType.ComplexGateway.ToString(), GatewayDirection.Mixed.ToString()),
            new Tuple<int, string, string>(13, ElementType.ComplexGateway.ToString(), GatewayDirection.Converging.ToString()),
            new Tuple<int, string, string>(23, ElementType.ComplexGateway.ToString(), GatewayDirection.Diverging.ToString()),
            new Tuple<int, string, string>(19, ElementType.EventBasedGateway.ToString(), GatewayDirection.Unspecified.ToString()),
            new Tuple<int, string, string>(19, ElementType.EventBasedGateway.ToString(), GatewayDirection.Mixed.ToString()),
            new Tuple<int, string, string>(19, ElementType.EventBasedGateway.ToString(), GatewayDirection.Converging.ToString()),
            new Tuple<int, string, string>(19, ElementType.EventBasedGateway.ToString(), GatewayDirection.Diverging.ToString()),
            new Tuple<int, string, string>(18, ElementType.InclusiveGateway.ToString(), GatewayDirection.Unspecified.ToString()),
            new Tuple<int, string, string>(18, ElementType.InclusiveGateway.ToString(), GatewayDirection.Mixed.ToString()),
            new Tuple<int, string, string>(18, ElementType.InclusiveGateway.ToString(), GatewayDirection.Converging.ToString()),
            new Tuple<int, string, string>(8, ElementType.InclusiveGateway.ToString(), GatewayDirection.Diverging.ToString())
        };
    }
}

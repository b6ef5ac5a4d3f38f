/*
 * Holds a tracer command: an id, a timestamp, a command name and a list of parameters, each with a
 * name, an untyped value and its data type.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    public class DynimicTracerRuleCommand
    {
        public Guid Id { get; set; }
        public long TimeStamp { get; set; }

        public string Command { get; set; }

        public List<DynimicTracerRuleParamters> Paramters { get; set; }
    }

    public class DynimicTracerRuleParamters
    {
        public string Name { get; set; }

        public Object Value { get; set; }

        public DynamicTracerRuleTypeData GetParameterType { get; set; }
    }
}

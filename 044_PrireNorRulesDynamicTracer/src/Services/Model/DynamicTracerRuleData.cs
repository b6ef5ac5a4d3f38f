/*
 * Holds one traced rule step: its line, timestamp, message kind and text, plus the captured
 * variables and XPath values, each stored as a key, a value and type details.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    public class DynamicTracerRuleData
    {
        public int Line { get; set; }
        public int Timestamp { get; set; }
        public DynamicTracerRuleTypeMessage TypeMessage { get; set; }
        public string Message { get; set; }
        public List<Variable> Variables { get; set; }
        public List<Variable> Xpaths { get; set; }
    }

    public class Variable
    {
        public string Key { get; set; }
        public Object Value { get; set; }
        public DynamicTracerRuleTypeData GetDataType { get; set; }
        public string Type { get; set; }
        public bool IsComplexType { get; set; }
    }
}

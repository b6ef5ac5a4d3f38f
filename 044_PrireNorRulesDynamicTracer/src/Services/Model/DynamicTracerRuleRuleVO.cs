/*
 * Holds one rule as the tracer shows it. DynamicTracerRuleServices fills GuidTask, Description,
 * DisplayName, VariablesXpaths, Code, InterruptionPoints and Warnings, and leaves IdTask,
 * IdTaskType and State unset.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prirenor.Debugger;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    public class DynamicTracerRuleRuleVO
    {
        //
        // Summary:
        //     Guid Task
        public Guid GuidTask { get; set; }

        //
        // Summary:
        //     Int Task
        public int IdTask { get; set; }

        //
        // Summary:
        //     Display Name
        public string DisplayName { get; set; }

        /// <summary>
        /// The distinct XPaths the rule uses, joined with commas, or an empty string when the rule
        /// has none.
        /// </summary>
        public string VariablesXpaths { get; set; }

        //
        // Summary:
        //     Description
        public string Description { get; set; }

        public string IdTaskType { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Interruption-point text taken from code injection. It sits beside the unchanged Code.
        /// </summary>
        public string InterruptionPoints { get; set; }
        public DynamicTracerRuleState State { get; set; } 
        public List<string> Warnings { get; set; }
    }

}

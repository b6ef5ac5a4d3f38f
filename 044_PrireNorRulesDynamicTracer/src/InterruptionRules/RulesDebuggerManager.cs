/*
 * Runs a rule's raw script through RuleInjectionManager and returns the three parts of its result
 * as a tuple, so callers need not handle that result type.
 */
using System;
using System.Collections.Generic;
using PrireNor.Rules.DynamicTracer.InterruptionRules.Model;
using Prirenor.RulesAnalysis;
using Prirenor.RulesAnalysis.StaticAnalysis;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

namespace PrireNor.Rules.DynamicTracer.InterruptionRules
{
    public class RulesDebuggerManager
    {
        public static Tuple<String, String, List<String>> InjectCode(string rawCode)
        {            
            var injector = new RuleInjectionManager();
            var result = injector.InjectionScriptingRule(rawCode);
            // The order matters: Item1 holds the interruption points, Item2 the code to save and
            // Item3 the warnings.
            return new Tuple<String, String, List<String>>(result.InterrumptionsPoints, result.CodeToSave, result.Warnings);
        }
    }
}

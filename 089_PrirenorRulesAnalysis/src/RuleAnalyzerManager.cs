/*
 * Public entry point that analyzes scripting or boolean rules into placeholder code plus resolved
 * references, and synthesizes rules back from such output. One ReferenceCacheManager, built from
 * the solver set and the cache strategy, serves every analysis. Each call asks it for a cache and
 * builds a new analyzer around that cache. Synthesis goes through RuleSynthesizer, either loading
 * names through objNameLoader or using names the caller already resolved.
 */
using System;
using System.Collections.Generic;
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.Loaders;
using Prirenor.RulesAnalysis.StaticAnalysis;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

namespace Prirenor.RulesAnalysis
{
    public class RuleAnalyzerManager
    {
        private ReferenceCacheManager cacheManager;
        private IObjNameLoader objNameLoader;

        public RuleAnalyzerManager(ReferenceSolver referenceSolver, IObjNameLoader objNameLoader, ReferenceCacheStrategy cacheStrategy = ReferenceCacheStrategy.PerRuleAnalysis)
        {
            cacheManager = new ReferenceCacheManager(cacheStrategy, referenceSolver);
            this.objNameLoader = objNameLoader;
        }

        public RuleAnalysisResult AnalyzeScriptingRule(RuleContext context, string jsCode)
        {
            var analyzer = new ScriptingRuleAnalyzer(cacheManager.GetCache());
            return analyzer.AnalyzeRule(context, jsCode);
        }

        public RuleAnalysisResult AnalyzeBooleanRule(RuleContext context, string jsCode)
        {
            // A new analyzer per call matters because BooleanRuleAnalyzer accumulates xpaths and
            // references on its instance.
            var analyzer = new BooleanRuleAnalyzer(cacheManager.GetCache());
            return analyzer.AnalyzeRule(context, jsCode);
        }

        public string SynthesizeRule(string expandedRule, List<string> xpaths, List<Guid> references)
        {
            var ruleSynthesizer = new RuleSynthesizer(objNameLoader);
            return ruleSynthesizer.Synthesize(expandedRule, xpaths, references);
        }

        /// <summary>
        /// This overload takes names from solvedReferences instead of calling objNameLoader.
        /// </summary>
        public string SynthesizeRule(string expandedRule, List<string> xpaths, List<Guid> references, Dictionary<Guid, ObjNameResponse> solvedReferences)
        {
            var ruleSynthesizer = new RuleSynthesizer(objNameLoader);
            return ruleSynthesizer.Synthesize(expandedRule, xpaths, references, solvedReferences);
        }
    }
}

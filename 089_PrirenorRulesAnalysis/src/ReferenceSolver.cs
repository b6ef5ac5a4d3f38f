/*
 * Gathers the solver and validator implementations and the SolveAdditiveXpath flag that
 * RuleAnalyzerManager passes to ReferenceCacheManager. Setters are public and getters are
 * internal, so code outside the assembly can supply solvers but cannot read them back.
 */
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.Validator;

namespace Prirenor.RulesAnalysis
{
    public class ReferenceSolver
    {
        public bool SolveAdditiveXpath { get; set; }

        public IAttribSolver AttribSolver { internal get; set; }

        public IEntitySolver EntitySolver { internal get; set; }

        public IProcessSolver ProcessSolver { internal get; set; }

        public ITaskSolver TaskSolver { internal get; set; }

        public ISequenceSolver SequenceSolver { internal get; set; }

        public IVocabularySolver VocabularySolver { internal get; set; }

        public IXPathSolver XPathSolver { internal get; set; }

        public ILibraryRuleSolver LibraryRuleSolver { internal get; set; }
        
        public IComponentLibraryValidator ComponentLibraryValidator { internal get; set; }
    }
}

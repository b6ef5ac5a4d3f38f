/*
 * Resolves an XPath in a rule context; ReferenceCache passes the same XPathReferenceCache object
 * into every uncached call.
 */
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

namespace Prirenor.RulesAnalysis.Solvers
{
    public interface IXPathSolver
    {
        SolverResponse Solve(RuleContext context, string xpath, bool worksWithParentEntity, XPathReferenceCache xPathCache);
    }
}

/*
 * Three checks of rule handling: an XML boolean rule whose business-key entities and columns are
 * resolved through a stub solver and swapped for numbered reference placeholders, a script whose
 * chained call on an unknown type yields a single warning, and a script that gets interruption
 * calls injected. The nested Solvers class acts as both entity solver and attribute solver. It
 * knows only the names Client and Branch and their Code attribute, and answers each with a fixed
 * Guid.
 */
using System;
using System.Linq;
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Xunit;

namespace Prirenor.RulesAnalysis.Tests
{
    public class ScriptAnalysisTests
    {
        /// <summary>
        /// New Guids on every run. The tests only compare them for equality with what the solver
        /// handed back, so their values never matter.
        /// </summary>
        private static readonly Guid Client = Guid.NewGuid(), ClientCode = Guid.NewGuid(), Branch = Guid.NewGuid(), BranchCode = Guid.NewGuid();

        private class Solvers : IEntitySolver, IAttribSolver
        {
            public SolverResponse Solve(double entId) => new SolverResponse("not used");

            /// <summary>
            /// Any entity name other than Client or Branch gets an error response that carries the
            /// name.
            /// </summary>
            public SolverResponse Solve(string entName) =>
                entName == "Client" ? new SolverResponse(Client) : entName == "Branch" ? new SolverResponse(Branch) : new SolverResponse("no entity " + entName);

            /// <summary>
            /// The attribute is matched together with its entity, so Branch.Code gives BranchCode
            /// and never ClientCode. That pairing is what the first test checks.
            /// </summary>
            public SolverResponse Solve(double entId, string entName, double attribId, string attribName) =>
                entName == "Client" && attribName == "Code" ? new SolverResponse(ClientCode)
                : entName == "Branch" && attribName == "Code" ? new SolverResponse(BranchCode)
                : new SolverResponse("no attribute " + entName + "." + attribName);

            public SolverResponse Solve(Guid entGuid, string attribName) => new SolverResponse("not used");
        }

        // Each business key's columns are solved against that key's entity only.
        [Fact]
        public void ColumnsOfEachBusinessKeyAreSolvedAgainstItsOwnEntity()
        {
            const string rule = "<booleanExpression>" +
                "<businessKeyValue entity=\"Client\"><column name=\"Code\" /></businessKeyValue>" +
                "<businessKeyValue entity=\"Branch\"><column name=\"Code\" /></businessKeyValue></booleanExpression>";
            var solvers = new Solvers();
            // The same stub object is plugged in as both the entity solver and the attribute
            // solver.
            var manager = new RuleAnalyzerManager(new ReferenceSolver { EntitySolver = solvers, AttribSolver = solvers }, null);

            var result = manager.AnalyzeBooleanRule(new RuleContext(), rule);

            // References come in document order, each entity followed by its column. Placeholder
            // {ref:n} in CodeToSave therefore points at References[n]; for example, {ref:2} is
            // Branch.
            Assert.Equal(new[] { Client, ClientCode, Branch, BranchCode }, result.References.Select(r => r.Reference));
            Assert.Equal("<booleanExpression>" +
                "<businessKeyValue entity=\"{ref:0}\"><column name=\"{ref:1}\" /></businessKeyValue>" +
                "<businessKeyValue entity=\"{ref:2}\"><column name=\"{ref:3}\" /></businessKeyValue></booleanExpression>", result.CodeToSave);
            Assert.False(result.EndedWithWarnings);
        }

        // A chained call whose parent the component libraries do not know is reported as a
        // warning; the analysis of the rest of the script goes on.
        [Fact]
        public void ChainedCallOnAnUnknownTypeIsAWarningNotAFailedAnalysis()
        {
            var manager = new RuleAnalyzerManager(new ReferenceSolver(), null);

            var result = manager.AnalyzeScriptingRule(new RuleContext(), "var a = new Foo(); a.bar().baz();");

            // Assert.Single requires exactly one detail, so the unknown parent of the chained call
            // is reported once and raises no other message.
            Assert.Equal(ResultLevel.Warning, Assert.Single(result.Details).ResultType);
        }

        // A statement with no variable in scope gets the wait-only call, so the injected script
        // still parses.
        [Fact]
        public void StatementWithNoVariableInScopeGetsTheWaitOnlyCall()
        {
            // The local a exists only inside f, so the top-level statement x = 2 has no variable
            // in scope.
            var result = new RuleInjectionManager().InjectionScriptingRule("function f() {\r\n    var a = 1;\r\n}\r\nx = 2;\r\n");

            Assert.Contains("InterruptionManager.SendVariables(3);InterruptionManager.Wait(3); x = 2;", result.CodeToSave);
        }
    }
}

/*
 * Tests RuleAnalyzerManager and RuleInjectionManager. Analysis swaps each data path and rule
 * reference in a rule for a numbered placeholder and records what each one resolved to; synthesis
 * puts the names back; injection instruments a script. One Solvers object stands in for the path
 * solver, the library-rule solver and the name loader. It resolves only "Client.Name" and library
 * rule id 7, and returns an error message for anything else, which the analysis reports as a
 * warning. Solvers counts path lookups so a test can see how each cache strategy reuses answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.Loaders;
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Xunit;

namespace Prirenor.RulesAnalysis.Tests
{
    // Boolean and scripting rule analysis and rule synthesis through RuleAnalyzerManager; the rule debugger's
    // code injection through RuleInjectionManager. Script rules are parsed with the grammar table the
    // build writes from PrirenorJavaScriptGrammar.grm.
    public class RuleAnalyzerManagerTests
    {
        /// <summary>
        /// Fixed values the solvers return for a solved path and rule, so assertions can compare
        /// them.
        /// </summary>
        private static readonly Guid XPathContext = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid XPathRef = new Guid("22222222-2222-2222-2222-222222222222");
        private static readonly Guid RuleRef = new Guid("33333333-3333-3333-3333-333333333333");

        /// <summary>
        /// Boolean rule with one data path and one library function with id 7.
        /// </summary>
        private const string Rule =
            "<booleanExpression><xPathElement value=\"Client.Name\" /><function id=\"7\" name=\"Discount\" /></booleanExpression>";

        private class Solvers : IXPathSolver, ILibraryRuleSolver, IObjNameLoader
        {
            /// <summary>
            /// Counts path Solve calls over every analysis run with this instance.
            /// </summary>
            public int XPathCalls;

            public SolverResponse Solve(RuleContext context, string xpath, bool worksWithParentEntity, XPathReferenceCache xPathCache)
            {
                XPathCalls++;
                return xpath == "Client.Name" ? new SolverResponse(XPathContext, XPathRef, RuleContextType.Entity) : new SolverResponse("unknown xpath " + xpath);
            }

            public SolverResponse Solve(string familyName, string libraryRuleName) => new SolverResponse("not used");

            public SolverResponse Verify(Guid idLibraryRule, string libraryRuleName) => new SolverResponse(idLibraryRule);

            /// <summary>
            /// Integer id 7 resolves to RuleRef; any other id gives "no rule &lt;id&gt;".
            /// </summary>
            public SolverResponse Verify(int idLibraryRule, string libraryRuleName) =>
                idLibraryRule == 7 ? new SolverResponse(RuleRef) : new SolverResponse("no rule " + idLibraryRule);

            /// <summary>
            /// Every reference is named "Discount" with type 1.
            /// </summary>
            public ObjNameResponse GetObjName(Guid reference) => new ObjNameResponse("Discount", 1);
        }

        /// <summary>
        /// Both reference-solver roles and the name loader are the same Solvers object. The default
        /// strategy is PerRuleAnalysis.
        /// </summary>
        private static RuleAnalyzerManager Manager(Solvers solvers, ReferenceCacheStrategy strategy = ReferenceCacheStrategy.PerRuleAnalysis)
        {
            var referenceSolver = new ReferenceSolver { XPathSolver = solvers, LibraryRuleSolver = solvers };
            return new RuleAnalyzerManager(referenceSolver, solvers, strategy);
        }

        [Fact]
        public void AnalyzeBooleanRuleReplacesXPathsAndReferencesWithPlaceholders()
        {
            var result = Manager(new Solvers()).AnalyzeBooleanRule(new RuleContext(), Rule);

            // Placeholders are numbered from 0 in order of appearance. The function's id becomes
            // the resolved RuleRef and its name becomes {ref:0}.
            Assert.Equal(
                "<booleanExpression><xPathElement value=\"{xpath:0}\" /><function id=\"" + RuleRef + "\" name=\"{ref:0}\" /></booleanExpression>",
                result.CodeToSave);
            Assert.Equal("Client.Name", result.XPaths.Single().Value);
            Assert.Equal(XPathRef, result.XPaths.Single().reference);
            Assert.Equal(RuleRef, result.References.Single().Reference);
            Assert.False(result.EndedWithWarnings);
        }

        [Fact]
        public void UnsolvedNamesStayAndInternalFunctionsGetTheirFixedId()
        {
            // Client.Age cannot be solved, id 1 names the internal Now function, and id 9 has no
            // rule.
            const string rule = "<booleanExpression><xPathElement value=\"Client.Age\" /><function id=\"1\" name=\"Now\" /><function id=\"9\" name=\"Gone\" /></booleanExpression>";

            var result = Manager(new Solvers()).AnalyzeBooleanRule(new RuleContext(), rule);

            Assert.Equal(
                "<booleanExpression><xPathElement value=\"Client.Age\" /><function id=\"5174ed87-93f5-4398-9a2b-b79a64765e86\" name=\"Now\" /><function id=\"9\" name=\"Gone\" /></booleanExpression>",
                result.CodeToSave);
            Assert.Empty(result.XPaths);
            Assert.Empty(result.References);
            Assert.True(result.EndedWithWarnings);
            // Only two warnings appear, so the internal function with id 1 raises none.
            Assert.Equal(new[] { "unknown xpath Client.Age", "no rule 9" }, result.Details.Select(d => d.Message));
        }

        /// <summary>
        /// Two angle-bracketed paths sit in code, one line lacks a semicolon, and a third path is
        /// only a string argument to Me.setXPath.
        /// </summary>
        private const string Script =
            "var total = <Client.Name>;\r\n" +
            "if (total != null) {\r\n" +
            "    <Client.Name> = total + 1 // no semicolon\r\n" +
            "} else {\r\n" +
            "    Me.setXPath(\"Client.Name\", 0);\r\n" +
            "}\r\n";

        [Fact]
        public void AnalyzeScriptingRuleReplacesTheDataPathsOfTheScript()
        {
            var result = Manager(new Solvers()).AnalyzeScriptingRule(new RuleContext { Entity = XPathContext }, Script);

            var first = Script.IndexOf("<Client.Name>");
            var second = Script.IndexOf("<Client.Name>", first + 1);
            // Only the bracketed paths are replaced, and 13 is the length of "<Client.Name>". For
            // example, the first occurrence starts at index 12 because "var total = " is 12
            // characters long. The setXPath string is left as written.
            var expected = Script.Substring(0, first) + "<{xpath:0}>" + Script.Substring(first + 13, second - first - 13) + "<{xpath:1}>" + Script.Substring(second + 13);
            Assert.Equal(expected, result.CodeToSave);
            // The same path gets one entry per occurrence, not one per distinct path.
            Assert.Equal(new[] { "Client.Name", "Client.Name" }, result.XPaths.Select(x => x.Value));
            Assert.All(result.XPaths, x => Assert.Equal(XPathRef, x.reference));
        }

        [Fact]
        public void ScriptWithASyntaxErrorIsKeptWithOneErrorAtItsPosition()
        {
            // The second line lacks an operand after ">" and the whole script is kept unchanged.
            var result = Manager(new Solvers()).AnalyzeScriptingRule(new RuleContext(), "var a = 1;\r\nif (a > ) { a = 2; }");

            Assert.Equal("var a = 1;\r\nif (a > ) { a = 2; }", result.CodeToSave);
            var error = result.Details.Single();
            Assert.Equal(ResultLevel.Error, error.ResultType);
            // The error sits on the second line and is reported as 1, so line numbers start at 0.
            Assert.Equal(1, error.Line);
        }

        [Fact]
        public void InjectionMarksEachStatementAndScopesItsVariables()
        {
            var result = new RuleInjectionManager().InjectionScriptingRule(Script);

            // var statements hold no interruption point; the if, and a statement in each branch do
            Assert.Equal("1,2,4", result.InterrumptionsPoints);
            Assert.Equal("total", result.Variables.Single().Name);
            Assert.False(result.EndedWithWarnings);
            Assert.EndsWith("CHelper.ThrowValidationError(\"EndOfTracer\");", result.CodeToSave);
        }

        [Fact]
        public void MalformedBooleanRuleGivesOneErrorAndKeepsTheCode()
        {
            // The root element is never closed, so the rule cannot be parsed.
            var result = Manager(new Solvers()).AnalyzeBooleanRule(new RuleContext(), "<booleanExpression>");

            Assert.Equal("<booleanExpression>", result.CodeToSave);
            Assert.Equal(ResultLevel.Error, result.Details.Single().ResultType);
        }

        [Fact]
        public void SynthesizeRuleRestoresTheAnalysedBooleanRule()
        {
            var manager = Manager(new Solvers());
            var analysed = manager.AnalyzeBooleanRule(new RuleContext(), Rule);

            // The placeholder values are passed back in the same order they were numbered. The
            // path is restored and the reference's name comes back as "Discount", while the
            // function id stays the resolved guid instead of 7.
            var synthesized = manager.SynthesizeRule(analysed.CodeToSave,
                analysed.XPaths.Select(x => x.Value).ToList(),
                analysed.References.Select(r => r.Reference).ToList());

            Assert.Equal(
                "<booleanExpression><xPathElement value=\"Client.Name\" /><function id=\"" + RuleRef + "\" name=\"Discount\" /></booleanExpression>",
                synthesized);
        }

        [Theory]
        [InlineData(1, "x = <Client.Name>; y = \"Discount\";")]
        [InlineData(4001, "x = <Client.Name>; y = Discount;")]
        public void SynthesizeScriptingRuleQuotesNamesExceptIdentifierTypes(int objType, string expected)
        {
            var solved = new Dictionary<Guid, ObjNameResponse> { { RuleRef, new ObjNameResponse("Discount", objType) } };

            // Path values are inserted exactly as given, brackets included, because the template's
            // placeholders have none. The solved dictionary supplies the reference's name and
            // type.
            var synthesized = Manager(new Solvers()).SynthesizeRule("x = {xpath:0}; y = {ref:0};",
                new List<string> { "<Client.Name>" }, new List<Guid> { RuleRef }, solved);

            // With type 1 the name is quoted; with type 4001 it is inserted as a bare identifier.
            Assert.Equal(expected, synthesized);
        }

        [Theory]
        [InlineData(ReferenceCacheStrategy.None, 4)]
        [InlineData(ReferenceCacheStrategy.PerRuleAnalysis, 2)]
        [InlineData(ReferenceCacheStrategy.PerInstance, 1)]
        public void CacheStrategyDecidesHowOftenTheSolverIsAsked(ReferenceCacheStrategy strategy, int expectedCalls)
        {
            // The same path appears twice in one rule and the rule is analysed twice. None asks
            // the solver 4 times, PerRuleAnalysis once per analysis (2), and PerInstance once in
            // total (1).
            const string twice = "<booleanExpression><xPathElement value=\"Client.Name\" /><xPathElement value=\"Client.Name\" /></booleanExpression>";
            var solvers = new Solvers();
            var manager = Manager(solvers, strategy);

            manager.AnalyzeBooleanRule(new RuleContext(), twice);
            var result = manager.AnalyzeBooleanRule(new RuleContext(), twice);

            Assert.Equal(expectedCalls, solvers.XPathCalls);
            // Cached answers still produce a placeholder for each occurrence.
            Assert.Equal(2, result.XPaths.Count);
        }
    }
}

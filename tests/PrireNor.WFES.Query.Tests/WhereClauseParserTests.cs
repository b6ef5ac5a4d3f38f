using System.Linq;
using Antlr.Runtime;
using PrireNor.Defs;
using Xunit;

namespace PrireNor.WFES.Query.Tests
{
    /// <summary>
    /// The additional where clause of an entity query is read by 070's whereParser over whereLexer, as
    /// ParametersAssembler and WorkitemsQueryFacade do, to find the attributes it names.
    /// </summary>
    public class WhereClauseParserTests
    {
        private static whereParser Parse(string clause)
        {
            var parser = new whereParser(new CommonTokenStream(new whereLexer(new ANTLRStringStream(clause))));
            parser.eval();
            return parser;
        }

        [Theory]
        [InlineData("Name = 'Ann' AND City.Name like 'B%' OR id IN (1, 2.5, -3)", "Name|City.Name|id")]
        [InlineData("(idUser <> 5 and Amount >= 1e3) or not_done != 0", "idUser|Amount|not_done")]
        // A quoted "and x = 1" (with an escaped quote before it) is text, not a condition.
        [InlineData("Code = 'it\\'s and Foo = 1' or Active = 1", "Code|Active")]
        public void Where_clause_gives_the_attributes_it_names(string clause, string expected)
        {
            var parser = Parse(clause);

            Assert.Equal(0, parser.NumberOfSyntaxErrors);
            Assert.Equal(expected.Split('|'), parser.Literals.ToArray());
        }

        [Theory]
        [InlineData("Name == 'x'")]
        [InlineData("Name = 1 AND")]
        [InlineData("Name = 1 # AND")]
        [InlineData("Name = 'open")]
        public void Malformed_where_clause_is_reported_as_a_syntax_error(string clause)
        {
            var parser = Parse(clause);

            Assert.True(parser.NumberOfSyntaxErrors > 0);
        }
    }
}

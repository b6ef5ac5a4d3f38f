/*
 * Builds $filter expression trees by hand from typed elements and evaluates them against one JSON
 * record. The tests cover comparison, arithmetic, logical, string, date and lambda operators, and
 * the errors raised for unknown tokens or wrong argument types. Node makes an element of a type
 * with an optional token, With appends children in order, and Op lays out a binary node as left
 * operand, operator identifier, right operand.
 */
using System;
using Newtonsoft.Json.Linq;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using Xunit;

namespace Prirenor.oData.Core.Tests
{
    /// <summary>
    /// $filter evaluation rules. The trees are built here with ElementFactory the way FilterParser builds
    /// them from the grammar's reductions (QueryEndpointTests parses through the grammar), and evaluated by
    /// FilterEvaluatorExtension.Eval as FilterAction does.
    /// </summary>
    public class FilterEvaluationTests
    {
        /// <summary>
        /// One record holds a string, an integer, a date string and an array: the kinds of value
        /// the operators are tested on.
        /// </summary>
        static readonly JObject Record = JObject.Parse("{'Name':'Ann','Age':30,'Born':'1994-05-06T00:00:00','Tags':['a','b']}");

        static Element<Filter> Node(string type, string token = null)
        {
            var element = ElementFactory<Filter>.CreateElement(type);
            // Only operands, identifiers and constants carry a token; operator and function nodes
            // are left without one.
            if (token != null) element.Token = token;
            return element;
        }

        static Element<Filter> With(Element<Filter> parent, params Element<Filter>[] children)
        {
            foreach (var child in children) parent.AddChild(child);
            return parent;
        }

        static Element<Filter> Op(Element<Filter> left, string op, Element<Filter> right) =>
            With(Node(ElementTypes.BinaryOperator), left, Node(ElementTypes.ComparisonOperatorIdentifier, op), right);

        /// <summary>
        /// The constant's element type is picked from its text. A leading quote makes a string,
        /// true or false makes a boolean, and anything else is a number; for example, 30.5 becomes
        /// a number constant and 'b' a string constant.
        /// </summary>
        static Element<Filter> Constant(string token) =>
            Node(token.StartsWith("'") ? ElementTypes.StringConstant : token == "true" || token == "false" ? ElementTypes.BooleanConstant : ElementTypes.NumberConstant, token);

        /// <summary>
        /// The rows show the rules: operator names ignore case (NE), string equality ignores case
        /// ('ANN' matches), a missing field compares false, and an array field equals a constant
        /// that is one of its items.
        /// </summary>
        [Theory]
        [InlineData("Age", "gt", "29", true)]
        [InlineData("Age", "ge", "31", false)]
        [InlineData("Age", "lt", "30.5", true)]
        [InlineData("Age", "le", "29", false)]
        [InlineData("Age", "eq", "30", true)]
        [InlineData("Name", "eq", "'ANN'", true)]
        [InlineData("Name", "NE", "'Bob'", true)]
        [InlineData("Missing", "eq", "1", false)]
        [InlineData("Tags", "eq", "'b'", true)]
        public void ComparisonOperators(string field, string op, string constant, bool expected)
        {
            Assert.Equal(expected, Op(Node(ElementTypes.Variable, field), op, Constant(constant)).Eval(Record));
        }

        [Fact]
        public void ArithmeticAndLogicalOperators_Combine()
        {
            // (Age add 5 eq 35) and not (Age mod 7 eq 1)
            var sum = Op(Node(ElementTypes.Variable, "Age"), "add", Constant("5"));
            var mod = Op(Node(ElementTypes.Variable, "Age"), "mod", Constant("7"));
            var left = Op(sum, "eq", Constant("35"));
            var right = With(Node(ElementTypes.UnaryOperator), Node(ElementTypes.UnaryOperatorIdentifier, "not"), Op(mod, "eq", Constant("1")));
            var and = With(Node(ElementTypes.LogicalOperator), left, Node(ElementTypes.LogicalOperatorIdentifier, "and"), right);

            // Age 30 add 5 yields 35 as a long. Age 30 mod 7 is 2, which is not 1, so the not
            // branch is true and so is the whole and.
            Assert.Equal(35L, sum.Eval(Record));
            Assert.Equal(true, and.Eval(Record));
        }

        [Theory]
        [InlineData("StringFunctionIdentifier", "Contains", "Name", "'nn'", true)]
        [InlineData("StringFunctionIdentifier", "StartsWith", "Name", "'b'", false)]
        [InlineData("StringFunctionIdentifier", "ToUpper", "Name", null, "ANN")]
        [InlineData("StringFunctionIdentifier", "Length", "Name", null, 3)]
        [InlineData("StringFunctionIdentifier", "Substring", "Name", "1", "nn")]
        [InlineData("DateFunctionIdentifier", "Year", "Born", null, 1994)]
        [InlineData("DateFunctionIdentifier", "Month", "Born", null, 5)]
        public void Functions(string identifierType, string name, string field, string argument, object expected)
        {
            // A function's children are its identifier, then the field, then an optional argument.
            // Substring with 1 drops the first character of the three-letter name.
            var function = With(Node(ElementTypes.Function), Node(identifierType, name), Node(ElementTypes.Variable, field));
            if (argument != null) function.AddChild(Constant(argument));

            Assert.Equal(expected, function.Eval(Record));
        }

        [Fact]
        public void LambdaAny_TestsEachItemOfTheArray()
        {
            // Tags/any(t: t eq 'b')
            var lambda = With(Node(ElementTypes.LambdaFunction),
                Node(ElementTypes.LambdaFunctionIdentifier, "Any"),
                Node(ElementTypes.LambdaVariable, "t"),
                Op(Node(ElementTypes.Variable, "t"), "eq", Constant("'b'")));

            // Any is evaluated against the array itself, binding t to each item in turn. Given the
            // whole record instead, it throws the invalid lambda context error.
            Assert.Equal(true, lambda.Eval(Record["Tags"]));
            Assert.Throws<oDataInvalidLambaFunctionContext>(() => lambda.Eval(Record));
        }

        [Fact]
        public void UnknownTokensAndBadArguments_AreRejected()
        {
            Assert.Throws<oDataParsingInvalidTokenException>(() => Node(ElementTypes.BinaryOperator).AddChild(Node(ElementTypes.ComparisonOperatorIdentifier, "like")));
            Assert.Throws<oDataParsingInvalidTokenException>(() => Node(ElementTypes.Function).AddChild(Node("StringFunctionIdentifier", "Soundex")));
            // gt on a string and add on an array both fail only when the tree is evaluated, not
            // when it is built.
            Assert.Throws<oDataEvaluationInvalidArgumentException>(() => Op(Node(ElementTypes.Variable, "Name"), "gt", Constant("'A'")).Eval(Record));
            Assert.Throws<oDataEvaluationInvalidArgumentException>(() => Op(Node(ElementTypes.Variable, "Tags"), "add", Constant("1")).Eval(Record));
        }
    }
}

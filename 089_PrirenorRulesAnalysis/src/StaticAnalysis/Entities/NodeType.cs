/*
 * String constants compared against JSNode.NodeType. JSParser sets NodeType to the name of each
 * reduced production's left-hand nonterminal, so every constant must equal a grammar nonterminal
 * name exactly, including spaces and letter case. A mismatch makes searches such as
 * GetFirstNodeOfType quietly return null instead of failing. Nodes whose type contains "New Line"
 * are removed during parsing, so they never appear in a finished tree.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    internal static class NodeType
    {
        internal const string Block = "Block";
        internal const string CallExpression = "Call Expression";
        internal const string AssignmentExpression = "Assignment Expression";
        internal const string VariableDeclaration = "Variable Declaration";
        internal const string VariableStatement = "Variable Statement";
        internal const string MemberExpression = "Member Expression";
        internal const string AdditiveExpression = "Additive Expression";
        internal const string ArgumentList = "Argument List";
        internal const string Arguments = "Arguments";
        internal const string ArrayExpression = "Array Expression";
        internal const string PrimaryExpression = "Primary Expression";
        internal const string PartialPrimaryExpression = "Partial Primary Expression";
        internal const string Literal = "Literal";
        /// <summary>
        /// Grammar-specific expression node; its name must match the grammar's nonterminal name
        /// exactly.
        /// </summary>
        internal const string PrirenorXPathExpression = "Prirenor XPath Expression";
        internal const string NumericLiteral = "Numeric Literal";
        internal const string NullLiteral = "Null Literal";
        internal const string BooleanLiteral = "Boolean Literal";
        /// <summary>
        /// Unlike most of the other names, these two have no spaces, and they must still match the
        /// grammar text exactly.
        /// </summary>
        internal const string FilterOperator = "FilterOperator";
        internal const string NegatedOperator = "NegatedOperator";
        internal const string ExpressionStatement = "Expression Statement";
        internal const string IfElseStatement = "If Else Statement";
        internal const string IfStatement = "If Statement";
        internal const string IterationStatement = "Iteration Statement";
        internal const string FunctionDeclaration = "Function Declaration";
        internal const string FunctionExpression = "Function Expression";
        internal const string FunctionParameter = "Function Parameter";
        internal const string FormalParameterList = "Formal Parameter List";
        internal const string Statement = "Statement";
        internal const string StatementList = "Statement List";
        internal const string TryStatement = "Try Statement";
        internal const string Catch = "Catch";
        internal const string Finally = "Finally";
    }
}

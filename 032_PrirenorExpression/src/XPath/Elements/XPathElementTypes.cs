/*
 * Names the node types of the XPath tree. Each value is compared with the left-hand symbol name of
 * the grammar production that built a node. The sets group these names for the Is* predicates, the
 * element factory and the parser.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Expression.XPath.Elements
{
    public static class XPathElementTypes
    {
        #region Constants
        /// <summary>
        /// Each of the String, Number, Boolean and Null names selects a conversion in
        /// XPathConstantElement.Value, while Constant leaves return their raw token.
        /// </summary>
        public static string StringConstant = "String";
        public static string NumberConstant = "Number";
        public static string BooleanConstant = "Boolean";
        public static string NullConstant = "Null";
        public static string Constant = "Constant";
        #endregion

        #region Logical, comparison and negation
        public static string Argument = "Argument";
        public static string LogicalArgument = "LogicalArgument";
        public static string ComparisonArgument = "ComparisonArgument";
        public static string LowPrecedenceArgument = "LowPrecedenceArgument";
        public static string HighPrecedenceArgument = "HighPrecedenceArgument";
        public static string NegatedArgument = "NegatedArgument";
        public static string Value = "Value";

        public static string ComparisonOperator = "ComparisonOperator";
        public static string InOperator = "InOperator";
        public static string LogicalOperator = "LogicalOperator";
        public static string HighPrecedenceOperator = "HighPrecedenceOperator";

        public static string LikeOperator = "Like";
        #endregion

        #region Functions and arguments
        /// <summary>
        /// The names ending in FunctionIdentifier mark the identifier of a call and turn it into an
        /// XPathFunctionIdentifierElement when they are listed in KnownFunctions. The generic
        /// FunctionIdentifier name is not listed there.
        /// </summary>
        public static string Arguments = "Arguments";
        public static string MathFunctionIdentifier = "MathFunctionIdentifier";
        public static string ComparisonFunctionIdentifier = "ComparisonFunctionIdentifier";
        public static string StringFunctionIdentifier = "StringFunctionIdentifier";
        public static string CollectionFunctionIdentifier = "CollectionFunctionIdentifier";
        public static string EntityFunctionIdentifier = "EntityFunctionIdentifier";
        public static string RubikFunctionIdentifier = "RubikFunctionIdentifier";
        public static string FileFunctionIdentifier = "FileFunctionIdentifier";
        public static string MiscFunctionIdentifier = "MiscFunctionIdentifier";
        public static string LogicalFunctionIdentifier = "LogicalFunctionIdentifier";
        public static string AdhocEntityFunctionIdentifier = "AdhocEntityFunctionIdentifier";
        public static string CatalogFunctionIdentifier = "CatalogFunctionIdentifier";
        public static string FunctionIdentifier = "FunctionIdentifier";
        
        public static string Function = "Function";
        #endregion

        #region XPath
        public static string Operator = "Operator";
        public static string XpathFilter = "XpathFilter";
        public static string XpathPart = "XpathPart";
        public static string XpathPartial = "XpathPartial";                
        public static string XpathExpression = "XpathExpression";
        public static string XpathFilterExpression = "XpathFilterExpression";
        #endregion

        #region With Expressions
        /// <summary>
        /// WithExpression nodes become XPathWithElement, whose accessors read the WithElements and
        /// WithElement children by their position.
        /// </summary>
        public static string WithElementKey = "WithElementKey";
        public static string WithElementValue = "WithElementValue";
        public static string WithElement = "WithElement";
        public static string WithElements = "WithElements";
        public static string WithExpression = "WithExpression";
        #endregion

        public static string Expression = "Expression";
        

        /// <summary>
        /// The sets copy the field values when the type is initialised. Assigning a new string to
        /// one of the public fields afterwards changes the single-name checks but not these sets.
        /// </summary>
        internal static HashSet<string> KnownConstants = new HashSet<string>() { StringConstant, NumberConstant, BooleanConstant, NullConstant, Constant };
        internal static HashSet<string> KnownArguments = new HashSet<string>() { Argument, LogicalArgument, ComparisonArgument, LowPrecedenceArgument, HighPrecedenceArgument, NegatedArgument, Value };
        /// <summary>
        /// Holds eleven identifier types; both the element factory and IsFunctionIdentifier read
        /// this set.
        /// </summary>
        internal static HashSet<string> KnownFunctions = new HashSet<string>() { MathFunctionIdentifier, ComparisonFunctionIdentifier, StringFunctionIdentifier, CollectionFunctionIdentifier, EntityFunctionIdentifier, RubikFunctionIdentifier, FileFunctionIdentifier, MiscFunctionIdentifier, LogicalFunctionIdentifier,AdhocEntityFunctionIdentifier, CatalogFunctionIdentifier };
        /// <summary>
        /// The generic Operator name is absent, so only these five types produce
        /// XPathOperatorElement nodes with padded tokens.
        /// </summary>
        internal static HashSet<string> KnownOperators = new HashSet<string>() { ComparisonOperator, InOperator, HighPrecedenceOperator, LogicalOperator, LikeOperator };
        /// <summary>
        /// The parser marks a function element as PostOrder when it appears after the first symbol
        /// of a production whose node has one of these types.
        /// </summary>
        internal static HashSet<string> KnownPostOrderFunctionContainers = new HashSet<string>() { XpathExpression, WithElementValue, Value };
        /// <summary>
        /// Holds XpathPart and nine of the function identifier types. AdhocEntityFunctionIdentifier
        /// and CatalogFunctionIdentifier are not included, so IsXPathPart is false for them.
        /// </summary>
        internal static HashSet<string> KnownXpathParts = new HashSet<string>() { XpathPart, MathFunctionIdentifier, ComparisonFunctionIdentifier, StringFunctionIdentifier, CollectionFunctionIdentifier, EntityFunctionIdentifier, RubikFunctionIdentifier, FileFunctionIdentifier, MiscFunctionIdentifier, LogicalFunctionIdentifier };

        
    }
}

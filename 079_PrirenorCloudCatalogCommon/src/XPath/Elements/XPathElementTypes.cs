/*
 * Names the element types the parser assigns. Each element's type is the name of the grammar rule
 * head that produced it, so these values must match the rule names in the compiled grammar table;
 * if they don't, the factory and the predicates won't recognise the nodes. The sets group the
 * names: the factory uses them to choose element subclasses, XPathElement uses them in its Is*
 * predicates, and the parser uses them to mark post-order functions.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements {
    using System.Collections.Generic;
    
    public static class XPathElementTypes
    {
        /// <summary>
        /// These are public static fields, not constants or read-only values. The sets below copy
        /// their values once, when the type is first used, so assigning a field later does not
        /// change what the sets contain.
        /// </summary>
        public static string StringConstant = "String";
        public static string NumberConstant = "Number";
        public static string BooleanConstant = "Boolean";
        public static string NullConstant = "Null";
        public static string Constant = "Constant";
        public static string Argument = "Argument";
        public static string LogicalArgument = "LogicalArgument";
        public static string ComparisonArgument = "ComparisonArgument";
        public static string LowPrecedenceArgument = "LowPrecedenceArgument";
        public static string HighPrecedenceArgument = "HighPrecedenceArgument";
        public static string NegatedArgument = "NegatedArgument";
        public static string Value = "Value";
        public static string ComparisonOperator = "ComparisonOperator";
        public static string LogicalOperator = "LogicalOperator";
        public static string HighPrecedenceOperator = "HighPrecedenceOperator";
        /// <summary>
        /// The value here is "Like", without the Operator suffix the other operator names carry; it
        /// is listed in KnownOperators.
        /// </summary>
        public static string LikeOperator = "Like";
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
        public static string FunctionIdentifier = "FunctionIdentifier";
        public static string Function = "Function";
        public static string Operator = "Operator";
        public static string XpathFilter = "XpathFilter";
        public static string XpathPart = "XpathPart";
        public static string XpathPartial = "XpathPartial";
        public static string XpathExpression = "XpathExpression";
        public static string XpathFilterExpression = "XpathFilterExpression";
        public static string WithElementKey = "WithElementKey";
        public static string WithElementValue = "WithElementValue";
        public static string WithElement = "WithElement";
        public static string WithElements = "WithElements";
        public static string WithExpression = "WithExpression";
        public static string Expression = "Expression";
        
        /// <summary>
        /// The factory makes a constant element for each of these types. Constant itself is
        /// included, and its Value is the raw token text.
        /// </summary>
        internal static HashSet<string> KnownConstants = new HashSet<string>
                                                             {
                                                                 StringConstant,
                                                                 NumberConstant,
                                                                 BooleanConstant,
                                                                 NullConstant,
                                                                 Constant
                                                             };

        /// <summary>
        /// IsArgument tests membership here. Value is listed both here and among the post-order
        /// containers.
        /// </summary>
        internal static HashSet<string> KnownArguments = new HashSet<string>
                                                             {
                                                                 Argument,
                                                                 LogicalArgument,
                                                                 ComparisonArgument,
                                                                 LowPrecedenceArgument,
                                                                 HighPrecedenceArgument,
                                                                 NegatedArgument,
                                                                 Value
                                                             };
        /// <summary>
        /// The factory makes a function identifier element for each of these. When one is added to
        /// a function element, the function element takes its name and FunctionType from it.
        /// </summary>
        internal static HashSet<string> KnownFunctions = new HashSet<string>
                                                             {
                                                                 MathFunctionIdentifier,
                                                                 ComparisonFunctionIdentifier,
                                                                 StringFunctionIdentifier,
                                                                 CollectionFunctionIdentifier,
                                                                 EntityFunctionIdentifier,
                                                                 RubikFunctionIdentifier,
                                                                 FileFunctionIdentifier,
                                                                 MiscFunctionIdentifier,
                                                                 LogicalFunctionIdentifier
                                                             };

        /// <summary>
        /// Both factory methods use this set, so operators become operator elements whether they
        /// come from a rule or from a raw terminal token.
        /// </summary>
        internal static HashSet<string> KnownOperators = new HashSet<string>
                                                             {
                                                                 ComparisonOperator,
                                                                 HighPrecedenceOperator,
                                                                 LogicalOperator,
                                                                 LikeOperator
                                                             };
        /// <summary>
        /// During parsing, a function element found after the first position of a reduction whose
        /// type is in this set gets PostOrder set to true.
        /// </summary>
        internal static HashSet<string> KnownPostOrderFunctionContainers = new HashSet<string>()
                                                             {
                                                                 XpathExpression,
                                                                 WithElementValue,
                                                                 Value
                                                             };

        /// <summary>
        /// Every function identifier type is also listed here, so IsXPathPart is true for function
        /// identifiers as well as for XpathPart.
        /// </summary>
        internal static HashSet<string> KnownXpathParts = new HashSet<string>()
                                                              {
                                                                  XpathPart,
                                                                  MathFunctionIdentifier,
                                                                  ComparisonFunctionIdentifier,
                                                                  StringFunctionIdentifier,
                                                                  CollectionFunctionIdentifier,
                                                                  EntityFunctionIdentifier,
                                                                  RubikFunctionIdentifier,
                                                                  FileFunctionIdentifier,
                                                                  MiscFunctionIdentifier,
                                                                  LogicalFunctionIdentifier
                                                              };
    }
}

/*
 * Holds the grammar symbol names the parse-tree code recognises, grouped into sets used by
 * ElementFactory and Element's Is checks. Each string must equal a head symbol name in the
 * compiled grammars, because GetTypeFromReduction is compared against them directly and an
 * unmatched name yields a plain Element.
 */
using System.Collections.Generic;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public static class ElementTypes
    {
        //Constants
        public static string StringConstant = "String";
        public static string NumberConstant = "Number";
        public static string BooleanConstant = "Boolean";
        public static string ISO_8601_DateTime = "DateTime";
        public static string Constant = "Constant";

        /// <summary>
        /// The sets copy the field values when the class initialises, so assigning a new value to a
        /// field later does not change any set. Membership here makes ElementFactory build a
        /// ConstantElement, but only String, Number and Boolean are converted by
        /// ConstantElement.Value.
        /// </summary>
        internal static HashSet<string> KnownConstants = new HashSet<string>
        {
            StringConstant,
            NumberConstant,
            BooleanConstant,
            Constant,
            ISO_8601_DateTime
        };

        //Variables
        public static string Variable = "Variable";

        //Logical Operators
        public static string LogicalOperator = "LogicalOperator";
        /// <summary>
        /// Nodes with these three names become OperatorElement instances.
        /// </summary>
        public static string BinaryOperator = "BinaryOperator";
        public static string UnaryOperator = "UnaryOperator";

        //Operators Identifiers (i.e. OPERATOR (gt, not, etc) in $filter=OperatorIdentifier eq Value )
        public static string ComparisonOperatorIdentifier = "ComparisonOperatorIdentifier";
        public static string MathOperatorIdentifier = "MathOperatorIdentifier";
        public static string BinaryOperatorIdentifier = "BinaryOperatorIdentifier";
        public static string LogicalOperatorIdentifier = "LogicalOperatorIdentifier";
        public static string UnaryOperatorIdentifier = "UnaryOperatorIdentifier";

        /// <summary>
        /// An identifier node is the operator keyword itself, such as gt or not;
        /// OperatorElement.AddChild consumes it instead of keeping it as a child.
        /// </summary>
        internal static HashSet<string> KnownOperatorIdentifiers = new HashSet<string>
        {
            ComparisonOperatorIdentifier,
            MathOperatorIdentifier,
            BinaryOperatorIdentifier,
            LogicalOperatorIdentifier,
            UnaryOperatorIdentifier
        };

        // Arguments
        public static string Argument = "Argument";
        public static string LowPrecedenceArgument = "LowPrecedenceArgument";
        /// <summary>
        /// FilterParser flattens a Value node by lifting its children into the parent.
        /// </summary>
        public static string Value = "Value";
        /// <summary>
        /// Arguments groups a function's argument list, and GetArguments returns its evaluable
        /// children directly.
        /// </summary>
        public static string Arguments = "Arguments";

        internal static HashSet<string> KnownArguments = new HashSet<string>
        {
            Argument,
            LowPrecedenceArgument,
            Value
        };

        // Functions 
        public static string StringFunctionIdentifier = "StringFunctionIdentifier";
        public static string DateFunctionIdentifier = "DateFunctionIdentifier";
        public static string MathFunctionIdentifier = "MathFunctionIdentifier";
        public static string TypeFunctionIdentifier = "TypeFunctionIdentifier";
        public static string GeoFunctionIdentifier = "GeoFunctionIdentifier";
        public static string FunctionIdentifier = "FunctionIdentifier";
        public static string LambdaFunctionIdentifier = "LambdaFunctionIdentifier";
        
        /// <summary>
        /// FunctionIdentifier and LambdaFunctionIdentifier are not in this set, so
        /// IsFunctionIdentifier is false for both; the lambda identifier is checked separately by
        /// name.
        /// </summary>
        internal static HashSet<string> KnownFunctions = new HashSet<string>
        {            
            MathFunctionIdentifier,
            StringFunctionIdentifier ,
            DateFunctionIdentifier,
            TypeFunctionIdentifier,
            GeoFunctionIdentifier
        };

        /// <summary>
        /// Function and LambdaFunction name the whole call node, built as FunctionElement and
        /// LambdaFunctionElement respectively.
        /// </summary>
        public static string Function = "Function";
        public static string LambdaFunction = "LambdaFunction";
        /// <summary>
        /// LambdaVariable names the range variable of a lambda call, which
        /// LambdaFunctionElement.GetVariable reads.
        /// </summary>
        public static string LambdaVariable = "LambdaVariable";
        public static string Expression = "Expression";

        internal static HashSet<string> KnownOperators = new HashSet<string>
        {
            LogicalOperator,
            BinaryOperator,
            UnaryOperator
        };
    }
}

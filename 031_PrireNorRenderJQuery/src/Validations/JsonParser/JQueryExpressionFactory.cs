/*
 * Maps each expression type produced by the XPath parser to a node whose evaluation builds a
 * client-side condition description rather than a computed value. Unary types read their operand
 * from constructorParams[0] and binary types from indices 0 and 1, so a caller passing fewer
 * parameters gets an IndexOutOfRangeException. Several types reuse the generic UnaryExpression or
 * BinaryExpression with a fixed operator string instead of a dedicated class. A type with no case
 * raises InvalidOperationException naming that type.
 */
using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class JQueryExpressionFactory : IExpressionFactory
    {
        #region Expression factory

        public PrireNor.PAL.XPath.Parser.AbstractXPathExpression GetExpression(EExpressionType type, params object[] constructorParams)
        {
            switch (type)
            {
                case EExpressionType.IS_EMPTY:
                    return new IsEmptyExpression(constructorParams[0]);
                case EExpressionType.IS_NULL:
                    return new IsNullExpression(constructorParams[0]);
                case EExpressionType.IS_NOT_NULL:
                    return new IsNotNullExpression(constructorParams[0]);
                case EExpressionType.IS_NOT_EMPTY:
                    return new IsNotEmptyExpression(constructorParams[0]);
                case EExpressionType.IS_TRUE:
                    return new IsTrueExpression(constructorParams[0]);
                case EExpressionType.IS_FALSE:
                    return new IsFalseExpression(constructorParams[0]);
                case EExpressionType.CONSTANT:
                    // CONSTANT reads index 1, not index 0; whatever is in the first slot is
                    // ignored.
                    return new ConstantExpression(constructorParams[1]);
                case EExpressionType.EQUALS:
                    return new EqualsExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.NOT_EQUALS:
                    return new NotEqualsExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.LESS_THAN:
                    return new LessThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.LESS_EQUALS_THAN:
                    return new LessEqualsThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.GREATER_THAN:
                    return new GreatherThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.GREATER_EQUALS_THAN:
                    return new GreatherEqualsThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.LIKE:
                    return new LikeExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.DOESNOTCONTAIN:
                    // The operator string is passed through verbatim, so browser code must match
                    // these exact spellings, including the underscores here.
                    return new BinaryExpression("does_not_contain", constructorParams[0], constructorParams[1]);

                case EExpressionType.FILEUPLOADED:
                    // These unary checks are all built as UnaryExpression, whose constructor
                    // throws unless the operand is an XPathValue.
                    return new UnaryExpression( "file-uploaded", constructorParams[0]);
                case EExpressionType.FILENOTUPLOADED:
                    return new UnaryExpression("file-not-uploaded", constructorParams[0]);
                case EExpressionType.LETTEREDITED:
                    return new UnaryExpression("letter-edited", constructorParams[0]);
                case EExpressionType.LETTERNOTEDITED:
                    return new UnaryExpression("letter-not-edited", constructorParams[0]);

                case EExpressionType.XPATH:
                    // XPATH takes scope, path and context; Convert.ToString turns a null path or
                    // context into an empty string.
                    return new XpathExpression(constructorParams[0], Convert.ToString(constructorParams[1]), Convert.ToString(constructorParams[2]));
                case EExpressionType.OPERATOR_TRUE:
                    // The constant operators and BANow take no parameters at all.
                    return new ConstantOperator("true");
                case EExpressionType.OPERATOR_FALSE:
                    return new ConstantOperator("false");
                case EExpressionType.BANOW:
                    return new FunctionExpression("BANow");

                case EExpressionType.ISINVALIDEMAIL:
                    return new UnaryExpression("is-invalid-email", constructorParams[0]);

                case EExpressionType.BEGINSWITH:
                    return new BinaryExpression("begins-with", constructorParams[0], constructorParams[1]);
                case EExpressionType.DOESNOTBEGINWITH:
                    // Sent exactly as spelled, like every other operator name in this switch.
                    return new BinaryExpression("does-not-begins-with", constructorParams[0], constructorParams[1]);
                
                default:
                    throw new InvalidOperationException("Unable to execute xpath operation: " + type);
            }
        }

        #endregion
    }
}

using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class JQueryExpressionFactory : IExpressionFactory
    {
        #region Expression factory

        /// <summary>
        /// Builds the node for one parsed operator; the parser passes operands in
        /// constructorParams, and each case reads only the positions its node needs.
        /// </summary>
        public AbstractXPathExpression GetExpression(EExpressionType type, params object[] constructorParams)
        {
            switch (type)
            {
                case EExpressionType.e_IsEmpty:
                    return new IsEmptyExpression(constructorParams[0]);
                case EExpressionType.e_IsNull:
                    return new IsNullExpression(constructorParams[0]);
                case EExpressionType.e_IsNotNull:
                    return new IsNotNullExpression(constructorParams[0]);
                case EExpressionType.e_IsNotEmpty:
                    return new IsNotEmptyExpression(constructorParams[0]);
                case EExpressionType.e_IsTrue:
                    return new IsTrueExpression(constructorParams[0]);
                case EExpressionType.e_IsFalse:
                    return new IsFalseExpression(constructorParams[0]);
                case EExpressionType.e_Constant:
                    // Constants take their value from the second slot, not the first.
                    return new ConstantExpression(constructorParams[1]);
                case EExpressionType.e_Equals:
                    return new EqualsExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_NotEquals:
                    return new NotEqualsExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_LessThan:
                    return new LessThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_LessEqualsThan:
                    return new LessEqualsThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_GreatherThan:
                    return new GreatherThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_GreatherEqualsThan:
                    return new GreatherEqualsThanExpression(constructorParams[0], constructorParams[1]);
                case EExpressionType.e_Like:
                    return new LikeExpression(constructorParams[0], constructorParams[1]);
                // These cases cast parser enum values into EExpressionType, so the two enums must
                // keep matching numbers or these cases will not be reached.
                case (EExpressionType) XpathExpressionFactory.EXPRESSIONS.DOES_NOT_CONTAIN:
                    return new BinaryExpression("does_not_contain", constructorParams[0], constructorParams[1]);

                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.FILE_UPLOADED:
                    return new UnaryExpression( "file-uploaded", constructorParams[0]);
                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.FILE_NOT_UPLOADED:
                    return new UnaryExpression("file-not-uploaded", constructorParams[0]);
                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.LETTER_EDITED:
                    return new UnaryExpression("letter-edited", constructorParams[0]);
                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.LETTER_NOT_EDITED:
                    return new UnaryExpression("letter-not-edited", constructorParams[0]);

                case EExpressionType.e_XPath:
                    // The second and third slots are the path and its context; Convert.ToString
                    // turns a null slot into an empty string.
                    return new XpathExpression(constructorParams[0], Convert.ToString(constructorParams[1]), Convert.ToString(constructorParams[2]));
                case EExpressionType.e_True:
                    return new ConstantOperator("true");
                case EExpressionType.e_False:
                    return new ConstantOperator("false");
                // Emitted as a function call that the browser evaluates.
                case (EExpressionType) XpathExpressionFactory.EXPRESSIONS.BANOW:
                    return new FunctionExpression("BANow");

                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.IS_INVALID_EMAIL:
                    return new UnaryExpression("is-invalid-email", constructorParams[0]);

                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.BEGINS_WITH:
                    return new BinaryExpression("begins-with", constructorParams[0], constructorParams[1]);
                case (EExpressionType)XpathExpressionFactory.EXPRESSIONS.DOES_NOT_BEGINS_WITH:
                    return new BinaryExpression("does-not-begins-with", constructorParams[0], constructorParams[1]);
                
                // Any operator without a case here cannot be sent to the browser and fails the
                // whole parse.
                default:
                    throw new InvalidOperationException("Unable to execute xpath operation: " + type);
            }
        }

        #endregion
    }
}

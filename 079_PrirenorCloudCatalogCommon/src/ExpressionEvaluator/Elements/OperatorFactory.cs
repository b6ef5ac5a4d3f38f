namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Unary;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// Creates operator instances {Binary - Arithmetic | Binary - Logical | Unary - Logical}, 
    /// this is the main mechanism to create operator elements in the Expression Builder.
    /// </summary>
    public class OperatorFactory
    {
        /// <summary>
        /// Creates an operator for the the expression parser.
        /// </summary>
        /// <param name="operatorToken">The operator token.</param>
        /// <param name="context">The context.</param>
        /// <returns>The operator.</returns>
        public static GenericOperator CreateOperator(OperatorToken operatorToken, ExpressionParserContext context)
        {
            // Throws InvalidOperatorException for an unknown creation code, before Context is set.
            GenericOperator operatie = internalCreateOperator(operatorToken);
            operatie.Context = context;
            return operatie;
        }

        /// <summary>
        /// Creates a negation operator usually to solve a special case from the 
        /// Tokenizer
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The negation operator</returns>
        public static GenericOperator CreateNegationOperator(ExpressionParserContext context)
        {
            // Built directly from a '-' token with precedence 1, without going through the
            // operator table.
            return new NegationOperator(new OperatorToken(new Token(new char[] { '-' }), 1, OperatorCreationCodes.LogicalNegationOperator))
            {
                Context = context
            };
        }

        public static GenericOperator CreateIsNullOperator(ExpressionParserContext context)
        {
            return new IsNullOperator(new OperatorToken(new Token("is null"), 5, OperatorCreationCodes.IsNullOperator))
            {
                Context = context
            };
        }

        public static GenericOperator CreateIsNotNullOperator(ExpressionParserContext context)
        {
            // Uses the IsNullOperator creation code even though it builds an IsNotNullOperator.
            return new IsNotNullOperator(new OperatorToken(new Token("is not null"), 5, OperatorCreationCodes.IsNullOperator))
            {
                Context = context
            };
        }

        /// <summary>
        /// Creates an internal operator the for the expression parser.
        /// </summary>
        /// <param name="operatorToken">An object containing the evaluated token</param>
        /// <returns>The <see cref="GenericOperator"/> instance.</returns>
        private static GenericOperator internalCreateOperator(OperatorToken operatorToken)
        {
            // Return an implemented operator according to the evaluated OperatorToken's index value for
            // the operator in the defaultOperators ArrayList
            switch (operatorToken.OperatorCreationCode)
            {
                // Each creation code maps to exactly one operator class.
                case OperatorCreationCodes.MultiplyOperator:
                    return new MultiplyOperator(operatorToken);
                case OperatorCreationCodes.DivideOperator:
                    return new DivideByOperator(operatorToken);
                case OperatorCreationCodes.AddOperator:
                    return new AddOperator(operatorToken);
                case OperatorCreationCodes.SubstractOperator:
                    return new SubstractOperator(operatorToken);
                case OperatorCreationCodes.AndOperator:
                    return new AndOperator(operatorToken);
                case OperatorCreationCodes.OrOperator:
                    return new OrOperator(operatorToken);
                case OperatorCreationCodes.EqualsOperator:
                    return new EqualsOperator(operatorToken);
                case OperatorCreationCodes.NotEqualsOperator:
                    return new NotEqualsOperator(operatorToken);
                case OperatorCreationCodes.GreaterThanOperator:
                    return new GreaterThanOperator(operatorToken);
                case OperatorCreationCodes.GreaterOrEqualsOperator:
                    return new GreaterOrEqualsThanOperator(operatorToken);
                case OperatorCreationCodes.LessThanOperator:
                    return new LessThanOperator(operatorToken);
                case OperatorCreationCodes.LessOrEqualsOperator:
                    return new LessOrEqualsThanOperator(operatorToken);
                case OperatorCreationCodes.ParenthesisOperator:
                    return new ParenthesisOperator(operatorToken);
                case OperatorCreationCodes.LogicalNegationOperator:
                    return new LogicalNegationOperator(operatorToken);
                case OperatorCreationCodes.LikeOperator:
                    return new LikeOperator(operatorToken);
                case OperatorCreationCodes.InOperator:
                    return new InOperator(operatorToken);
                case OperatorCreationCodes.IsNullOperator:
                    return new IsNullOperator(operatorToken);
                case OperatorCreationCodes.IsNotNullOperator:
                    return new IsNotNullOperator(operatorToken);
            }

            throw new InvalidOperatorException(operatorToken);
        }
    }
}

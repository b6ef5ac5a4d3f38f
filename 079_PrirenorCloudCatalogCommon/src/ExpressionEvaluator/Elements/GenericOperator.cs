namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using System.Collections.Generic;

    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
    /// <summary>
    /// Represents a general operator element, wheter it may be <see cref="BinaryOperator"/> or <see cref="UnaryOperator"/>
    /// </summary>
    public abstract class GenericOperator : Element
    {
        /// <summary>
        /// Kept typed as OperatorToken so Precedence can be read without a cast.
        /// </summary>
        private OperatorToken operatorToken;

        /// <summary>
        /// Fill the type of operands for an operator
        /// </summary>
        /// <param name="arguments">A list of operand elements.</param>
        public abstract void FillArguments(Stack<Element> arguments);

        public abstract Literal FindLiteralVariableValue(VariableLiteral variableLiteral);

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericOperator"/> class.
        /// </summary>
        /// <param name="operatorToken">The operator token.</param>
        public GenericOperator(OperatorToken operatorToken)
            : base(operatorToken)
        {
            // Also passed to the base constructor so Element.token holds the same instance.
            this.operatorToken = operatorToken;
        }

        /// <summary>
        /// Gets the precedence.
        /// </summary>
        /// <value>The precedence.</value>
        public int Precedence{get{return this.operatorToken.Precedence;}}
    }
}

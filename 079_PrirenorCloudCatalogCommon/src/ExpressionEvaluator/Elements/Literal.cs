namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using System;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// Base for operand leaves: they print and serialize as their token text.
    /// </summary>
    public abstract class Literal : Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Literal"/> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public Literal(Token token) : base(token) { }

        /// <summary>
        /// Base implementation for Element
        /// </summary>
        public override void Print()
        {
            Console.Write(this.token.ToString());
        }

        /// <summary>
        /// Gets an expression representation from the BinaryTree.
        /// </summary>
        /// <returns>The evaluation from internal operator.</returns>
        public override string GetExpression(bool useAlias)
        {
            // With useAlias, the text comes from Alias, which defaults to the token text.
            if(useAlias)
            {
                return this.Alias;
            }

            return this.token.ToString();
        }

        #region Object overrides
        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns><see cref="Object"/> override</returns>
        public override string ToString()
        {
            return this.token.ToString();
        }
        #endregion
    }
}

namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent OR strings in SpecialQuery
    /// </summary>
    internal class OrExpression : BinaryExpression
    {
        /// <summary>
        ///     Resolve this argument to the sql TSQL representation
        /// </summary>
        /// <param name="builder">
        ///     StringBuilder object for sql query composition
        /// </param>
        /// <param name="dbProperties">
        ///     Prirenor Database constants object
        /// </param>
        /// <param name="previousOperator">
        ///     previousOperator status
        /// </param>
        /// <param name="paramInfo">
        ///     Db param manager
        /// </param>
        /// <param name="excludeDiacritics">
        ///     Whether diacritics are removed from compared text
        /// </param>
        public override void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // Parentheses are added only when the parent is not itself an OR, so a chain such as a
            // OR b OR c becomes one group rather than nested groups, while an OR under an AND
            // keeps its precedence.
            if (previousOperator != EOperatorType.Or)
            {
                builder.Append("(");
            }

            // Both sides are told the parent is OR, so nested OR children skip their own
            // parentheses.
            this.LeftArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            builder.AppendFormat(" {0} ", this.Operator.Name);
            this.RightArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);

            if (previousOperator != EOperatorType.Or)
            {
                builder.Append(")");
            }
        }
    }
}

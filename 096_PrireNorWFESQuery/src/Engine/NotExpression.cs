namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent Not expressions in SpecialQuery
    /// </summary>
    internal class NotExpression : UnaryExpression
    {
        /// <summary>
        ///     Resolve this argument to the sql TSQL representation
        /// </summary>
        /// <param name="builder">
        ///     Builder for TSQL statement
        /// </param>
        /// <param name="dbProperties">
        ///     Prirenor database constant general for all dbProviders
        /// </param>
        /// <param name="previousOperator">
        ///     Pevious operator status
        /// </param>
        /// <param name="paramInfo">
        ///     The DB parameter manager
        /// </param>
        /// <param name="excludeDiacritics">
        ///     Whether diacritics are removed from compared text
        /// </param>
        public override void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // The argument is wrapped in parentheses so NOT applies to the whole nested
            // expression, for example "NOT (a OR b)" rather than "NOT a OR b".
            builder.AppendFormat(" {0} (", this.Operator.Name);
            this.Argument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            builder.Append(")");
        }
    }
}

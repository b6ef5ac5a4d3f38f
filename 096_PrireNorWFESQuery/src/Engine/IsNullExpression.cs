namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent Is NULLs in SpecialQuery
    /// </summary>
    internal class IsNullExpression : IExpression, IArgument
    {
        /// <summary>
        ///     Gets or sets the operator for this binary expression
        /// </summary>
        public Operator Operator { get; set; }

        /// <summary>
        ///     The left argument
        /// </summary>
        public IArgument LeftArgument;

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
        ///     Previous operator status
        /// </param>
        /// <param name="paramInfo">
        ///     The DB parameter manager
        /// </param>
        /// <param name="excludeDiacritics">
        ///     Whether diacritics are removed from compared text
        /// </param>
        public virtual void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // The left argument is resolved with this operator's type so a string column is not
            // wrapped in UPPER; a function call would not change the null test but keeps the
            // column bare.
            this.LeftArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            // Only the operator text follows the column, giving "alias.col IS NULL" with no
            // right-hand value.
            builder.AppendFormat(" {0} ", this.Operator.Name);
        }
    }
}

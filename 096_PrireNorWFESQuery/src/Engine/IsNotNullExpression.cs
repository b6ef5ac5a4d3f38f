namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent IsNotNull in SpecialQuery
    /// </summary>
    internal class IsNotNullExpression : IExpression, IArgument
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
            // The left argument receives IsNotNull as its previous operator, which skips the UPPER
            // and diacritics wrapping applied to string columns.
            this.LeftArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            // The result is "alias.col IS NOT NULL"; no parameter is added to the parameter
            // manager.
            builder.AppendFormat(" {0} ", this.Operator.Name);
        }
    }
}

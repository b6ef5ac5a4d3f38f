using System.Text;
using Prirenor.DA;


namespace PrireNor.WFES.Query.Engine
{

    /// <summary>
    /// This class represent Unary expression in filter expression statement
    /// </summary>
    internal class UnaryExpression : IExpression,IArgument
    {
        /// <summary>
        /// Gets or sets the operator for this unarion expression
        /// </summary>
        public Operator Operator { get; set; }

        /// <summary>
        /// Argument
        /// </summary>
        public IArgument Argument;

        /// <summary>
        /// Resolve this argument to the sql TSQL representation
        /// </summary>
        /// <param name="builder">Builder for TSQL statement</param>
        /// <param name="dbProperties">Prirenor database constant general for all dbProviders</param>
        /// <param name="previousOperator">Pevious operator status</param>
        /// <param name="paramInfo">The DB parameter manager</param>
        /// <param name="excludeDiacritics">Whether diacritics are removed from compared text</param>
        public virtual void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // The operator is written before its argument, which is resolved with this operator's
            // type as its previous operator.
            builder.AppendFormat(" {0} ", this.Operator.Name);
            this.Argument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
        }
    }
}

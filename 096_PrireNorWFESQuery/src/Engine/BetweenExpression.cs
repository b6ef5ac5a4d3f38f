namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Linq;
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent BETWEEN strings in SpecialQuery
    /// </summary>
    internal class BetweenExpression : BinaryExpression
    {
        /// <summary>
        ///     Resolve this argument to the sql TSQL representation
        /// </summary>
        /// <param name="builder">
        ///     A StringBuilder instance for statement Composition
        /// </param>
        /// <param name="dbProperties">
        ///     Prirenor Database constant general for all dbProviders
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
        public override void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // BETWEEN requires a DataGroupArgument on the right; another argument type throws
            // InvalidCastException.
            var rightArg = (DataGroupArgument)this.RightArgument;

            // Parameters are created before the left column is written, so their registration
            // order in the manager precedes any parameters the left side might add.
            var formatteds = SearchCriteriaQueryBuilder.GetSQLParameterArray(dbProperties, rightArg, paramInfo, excludeDiacritics, previousOperator);

            this.LeftArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            builder.AppendFormat(" {0} ", this.Operator.Name);
            // Only the first two values are used, giving "col BETWEEN @a AND @b"; fewer than two
            // values throws.
            builder.Append(formatteds[0]);
            builder.Append(" AND ");
            builder.Append(formatteds[1]);
        }
    }
}

namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;

    /// <summary>
    ///     This class represent the IN comparison in TSQL
    /// </summary>
    internal class InExpression : BinaryExpression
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
            // NotInOrNull opens an extra group so the trailing "or column is null" binds to the
            // NOT IN test and not to surrounding AND terms.
            if (this.Operator.Type == EOperatorType.NotInOrNull)
            {
                builder.Append("(");
            }

            this.LeftArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            builder.AppendFormat(" {0} ", this.Operator.Name);
            // The right argument supplies a comma-separated list of parameter names, wrapped here
            // in the IN parentheses.
            builder.Append("(");
            this.RightArgument.Resolve(builder, dbProperties, this.Operator.Type, paramInfo, excludeDiacritics);
            builder.Append(")");

            if (this.Operator.Type == EOperatorType.NotInOrNull)
            {
                // NotInOrNull requires the left argument to be a ParameterArgument bound to a
                // ColumnRelation; any other shape throws a cast or null reference exception.
                var columnRelation = ((ParameterArgument)this.LeftArgument).Parameter.OutRelation as ColumnRelation;

                var columnName = columnRelation.Column.ParentTable.Alias + "." + columnRelation.Column.ColumnName;

                // Rows whose column is null would fail NOT IN, so they are added back explicitly,
                // for example "(T1.Status NOT IN (@p0, @p1) or T1.Status is null)".
                builder.AppendFormat(" or {0} is null)", columnName);
            }
        }
    }
}

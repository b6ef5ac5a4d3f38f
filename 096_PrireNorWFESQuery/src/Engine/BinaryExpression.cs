using System.Text;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Represents a binary expression in the AST
    /// </summary>
    /// <remarks>
    /// A Binary expression has two arguments: Left and Right, and an operator between them <br/>
    /// This expression can be resolved using a pattern like "LeftArg op RightArg"
    /// </remarks>
    internal class BinaryExpression : IExpression, IArgument
    {
        #region Instances

        /// <summary>
        /// The left argument of the expression.
        /// </summary>
        public IArgument LeftArgument;

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>
        /// The operator.
        /// </value>
        public Operator Operator { get; set; }

        /// <summary>
        /// The right argument of the expression.
        /// </summary>
        public IArgument RightArgument;

        #endregion

        #region IExpression implementation

        /// <summary>
        /// Resolves the current part of the query and appends it to the given builder
        /// </summary>
        /// <param name="builder">The builder that at this point has the query that has been resolved to this point</param>
        /// <param name="dbProperties">The database props.</param>
        /// <param name="previousOperator">The operator of the parent type of the current part that is being resolved.</param>
        /// <param name="paramInfo">Parameter information</param>
        /// <param name="excludeDiacritics">Specifies if the parameter is constant and the diacritics need excluded.</param>
        public virtual void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // NotEqualsOrNull is wrapped in parentheses so that the appended "or column is null"
            // binds only to this comparison.
            if (Operator.Type == EOperatorType.NotEqualsOrNull)
            {
                builder.Append("(");
            }

            LeftArgument.Resolve(builder, dbProperties, Operator.Type, paramInfo, excludeDiacritics);
            builder.AppendFormat(" {0} ", Operator.Name);
            RightArgument.Resolve(builder, dbProperties, Operator.Type, paramInfo, excludeDiacritics);

            // Like adds an explicit backslash escape clause, so patterns built elsewhere can
            // escape wildcards with a backslash.
            if (Operator.Type == EOperatorType.Like)
            {
                builder.AppendFormat(" {0}", "ESCAPE '\\'");
            }
            else if (Operator.Type == EOperatorType.NotEqualsOrNull)
            {
                // NotEqualsOrNull requires the left argument to be a ParameterArgument whose out
                // relation is a ColumnRelation. The null test runs against that column under its
                // table alias.
                ParameterArgument leftArgument = (ParameterArgument)(this.LeftArgument);
                ColumnRelation relation = leftArgument.Parameter.OutRelation as ColumnRelation;
                string columnName = relation.Column.ParentTable.Alias + "." + relation.Column.ColumnName;
                builder.AppendFormat(" or {0} is null)", columnName);
            }
        }

        #endregion
    }
}

namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Text;

    using Prirenor.DA;
    using Prirenor.DA.Defs;

    /// <summary>
    ///     Represent a search parameter on searchString
    /// </summary>
    internal class ParameterArgument : IArgument
    {
        /// <summary>
        ///     The parameter associated
        /// </summary>
        public QueryMDParameter Parameter;

        /// <summary>
        ///     The expected type
        /// </summary>
        public EDataType ExpectedType;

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
        public void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics)
        {
            // Only column relations can be rendered here; any other relation kind reaches the
            // exception below.
            var relation = this.Parameter.OutRelation as ColumnRelation;
            if (relation != null)
            {
                var columName = relation.Column.ParentTable.Alias + "." + relation.Column.ColumnName;
                if (SearchCriteriaQueryBuilder.IsStringArgument(this.ExpectedType))
                {
                    // On a case-sensitive database string columns are upper-cased so comparisons
                    // ignore case; null checks keep the bare column because the null test does not
                    // depend on case.
                    if (dbProperties.CaseSensitive
                        && previousOperator != EOperatorType.IsNull
                        && previousOperator != EOperatorType.IsNotNull)
                    {
                        // Diacritics are removed inside UPPER, giving for example
                        // "UPPER(<remove-diacritics>(T1.Name))".
                        if (excludeDiacritics)
                        {
                            builder.Append("UPPER(" + dbProperties.GetRemoveDiacriticsSignsSentence(columName) + ")");
                        }
                        else
                        {
                            builder.Append("UPPER(" + columName + ")");
                        }
                    }
                    else
                    {
                        // On a case-insensitive database, or under a null check, the plain column
                        // is written.
                        builder.Append(columName);
                    }
                }
                else
                {
                    builder.Append(columName);
                }
            }
            else
            {
                // A relation that is not a ColumnRelation is treated as a business key, which must
                // be resolved through BusinessKeyColumnArgument instead.
                throw new Exception("Query Engine: BusinessKeys can not be processed at this level");
            }
        }
    }
}

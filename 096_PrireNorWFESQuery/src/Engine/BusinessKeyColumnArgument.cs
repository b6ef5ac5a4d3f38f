namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Text;

    using Prirenor.DA;
    using Prirenor.DA.Defs;

    /// <summary>
    ///     Represent a businesskey argument in the search string
    /// </summary>
    internal class BusinessKeyColumnArgument : IArgument
    {
        /// <summary>
        ///     The XPath parameter associated
        /// </summary>
        public string XPath;

        /// <summary>
        ///     The BusinessKey column
        /// </summary>
        public string BusinessKeyColumn;

        /// <summary>
        ///     The datatype that this parameter represents
        /// </summary>
        public EDataType Type;

        /// <summary>
        /// Column the business key maps to; it must be set before Resolve or Resolve throws.
        /// </summary>
        public ColumnRelation OutRelation;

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
            // The column is always written bare, with no UPPER or diacritics handling, whatever
            // the expected type.
            var relation = this.OutRelation;
            if (relation != null)
            {
                builder.Append(relation.Column.ParentTable.Alias + "." + relation.Column.ColumnName);
            }
            else
            {
                // A business key without a resolved column relation cannot be turned into SQL.
                throw new Exception("Query Engine: BusinessKeys can not be processed at this level");
            }
        }
    }
}

namespace PrireNor.WFES.Query.Engine
{
    using System.Text;

    using Prirenor.DA;
    using Prirenor.DA.Defs;

    /// <summary>
    ///     This class represents a data argument in TSQL String (query param)
    /// </summary>
    internal class DataArgument : IArgument
    {
        /// <summary>
        ///     The Value of argument
        /// </summary>
        public object Value;

        /// <summary>
        ///     The type of data
        /// </summary>
        public EDataType Type;

        /// <summary>
        ///     The expected size
        /// </summary>
        public int Size;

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
            // The value is registered as a parameter and only its placeholder text goes into the
            // statement, so literal values never appear in the SQL.
            builder.Append(SearchCriteriaQueryBuilder.GetSQLParameter(dbProperties, this, paramInfo, excludeDiacritics));
        }
    }
}

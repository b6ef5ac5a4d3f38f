namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Linq;
    using System.Text;

    using Prirenor.DA;
    using Prirenor.DA.Defs;

    /// <summary>
    ///     This class represents a data arguments in TSQL String (query params)
    /// </summary>
    internal class DataGroupArgument : IArgument
    {
        /// <summary>
        ///     The Values of argument
        /// </summary>
        public object[] Values;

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
            // Each value becomes its own parameter; three values give "@p0, @p1, @p2", as used
            // inside an IN list.
            builder.Append(string.Join(", ", SearchCriteriaQueryBuilder.GetSQLParameterArray(dbProperties, this, paramInfo, excludeDiacritics, previousOperator)));
        }
    }
}

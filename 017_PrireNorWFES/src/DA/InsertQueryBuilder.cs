/*
 * Builds and runs an INSERT that returns generated column values, choosing the SQL dialect from
 * the data provider's type. A caller gets a builder from the factory, calls BuildQuery with two
 * callbacks that write the insert part and the values part plus a set of output mappers, then
 * passes the returned value object and a provider to Execute. The SQL Server form places an OUTPUT
 * clause between the two parts and reads the result set. The Oracle form appends RETURNING ...
 * INTO bind parameters and reads the provider's output parameter dictionary. In both, each value
 * read is passed to its mapper's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;  // para EProviderType

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Factory that encapsulates construction of Builder
    /// </summary>
    internal class InsertQueryBuilderFactory
    {
        /// <summary>
        /// Only MSSqlClient and Oracle get a builder; any other provider type falls out of the
        /// switch and throws.
        /// </summary>
        public static InsertQueryBuilder GetBuilder(IDataProvider provider)
        {
            switch (provider.ProviderType)
            {
                case EProviderType.MSSqlClient:
                    return new InsertQueryBuilderSqlServer();
                case EProviderType.Oracle:
                    return new InsertQueryBuilderOracle();
            }

            throw new InvalidOperationException("InsertQueryBuilderFactory: there are no available Builder for this providerType " + provider.ProviderType);
        }
    }

    /// <summary>
    /// Represents the builder data, includes proper query and output parameter mappers
    /// </summary>
    internal abstract class InsertQueryBuilder
    {
        internal class OutputParamMapper
        {
            // output column name
            public string OutputColumn { get; private set; }

            // output parameter name (by default = OutputColumn)
            public string OutputParam { get; private set; }

            // data type
            public EDataType Type { get; private set; }

            // mapper to assign value to managers CMacroEntity
            public Action<object> Mapper { get; private set; }

            // param name by default equal to column name
            public OutputParamMapper(string column, EDataType type, Action<object> mapper)
            {
                OutputColumn = column;
                OutputParam = column;
                Type = type;
                Mapper = mapper;
            }

            /// <summary>
            /// Use this overload when the bind parameter name must differ from the column name;
            /// only the Oracle path reads OutputParam.
            /// </summary>
            public OutputParamMapper(string column, EDataType type, string paramName, Action<object> mapper)
            {
                OutputColumn = column;
                OutputParam = paramName;
                Type = type;
                Mapper = mapper;
            }
        }

        /// <summary>
        /// Encapsulates insert query and output parameters mapper
        /// </summary>
        internal class InsertQueryBuilderVO
        {
            public StringBuilder Query { get; private set; }

            public IEnumerable<OutputParamMapper> Mappers { get; private set; }

            public InsertQueryBuilderVO(StringBuilder query, IEnumerable<OutputParamMapper> mappers)
            {
                this.Query = query;
                this.Mappers = mappers;
            }
        }

        /// <summary>
        /// The insert callback runs before the values callback, each into its own buffer. The
        /// mappers are stored as given and enumerated again in Execute, so a lazily built sequence
        /// is evaluated more than once.
        /// </summary>
        public InsertQueryBuilderVO BuildQuery(Action<StringBuilder> insertSentenceFunc, Action<StringBuilder> valuesSentenceFunc, IEnumerable<OutputParamMapper> mappers)
        {
            var insertSentence = new StringBuilder();
            var valuesSentence = new StringBuilder();
            insertSentenceFunc(insertSentence);
            valuesSentenceFunc(valuesSentence);
            StringBuilder query = SpecializedBuild(insertSentence.ToString(), valuesSentence.ToString(), mappers);
            return new InsertQueryBuilderVO(query, mappers);
        }

        protected abstract StringBuilder SpecializedBuild(string insertSentence, string valuesSentence, IEnumerable<OutputParamMapper> mappers);

        public void Execute(IDataProvider provider, InsertQueryBuilderVO builderData)
        {
            SpecializedExecute(provider, builderData.Query.ToString(), builderData.Mappers);
        }

        protected abstract void SpecializedExecute(IDataProvider provider, string query, IEnumerable<OutputParamMapper> mappers);
    }

    internal class InsertQueryBuilderSqlServer : InsertQueryBuilder
    {
        protected override StringBuilder SpecializedBuild(string insertSentence, string valuesSentence, IEnumerable<OutputParamMapper> mappers)
        { 
			// Build CSV columns
            StringBuilder strColumns = mappers.Aggregate(
                new StringBuilder(), (acc, v) =>
                {
                    if(acc.Length > 0) acc.Append(",");
                    acc.Append("inserted.").Append(v.OutputColumn);
                    return acc;
				});

            StringBuilder query = new StringBuilder();

            query.Append(insertSentence);
            query.Append(" OUTPUT ").Append(strColumns);
            // Nothing is added between the column list and the values part, so the values callback
            // must begin its text with a space.
            query.Append(valuesSentence);

            return query;
        }

        protected override void SpecializedExecute(IDataProvider provider, string query, IEnumerable<OutputParamMapper> mappers)
        {
            // The result table is read by index 0 below, not by the "table" name passed here.
            DataSet executionResult = provider.RunQuery(query, "table");

            foreach (var param in mappers)
            {
                // Only the first row is read, so this path expects a single-row insert; the value
                // is looked up by OutputColumn, the name the OUTPUT clause gives the result column.
                object value = executionResult.Tables[0].Rows[0][param.OutputColumn];
                param.Mapper(value);
            }
        }
    }

    internal class InsertQueryBuilderOracle : InsertQueryBuilder
    {
        /// <summary>
        /// Example: mappers Id (parameter pId) and Code give "INSERT ... VALUES (...) RETURNING
        /// Id,Code INTO :pId,:Code"; columns and parameters line up by mapper order.
        /// </summary>
        protected override StringBuilder SpecializedBuild(string insertSentence, string valuesSentence, IEnumerable<OutputParamMapper> mappers)
        {
            // Build CSV columns
            StringBuilder strColumns = mappers.Aggregate(
                new StringBuilder(), (acc, v) =>
                {
                    if (acc.Length > 0) acc.Append(",");
                    acc.Append(v.OutputColumn);
                    return acc;
                });

            // Build CSV params
            StringBuilder strParams = mappers.Aggregate(
                new StringBuilder(), (acc, v) =>
                {
                    if (acc.Length > 0) acc.Append(",");
                    acc.Append(":").Append(v.OutputParam);
                    return acc;
                });

            StringBuilder query = new StringBuilder();

            query.Append(insertSentence);
            // The values part follows the insert part directly, so the callbacks must supply any
            // spacing between them.
            query.Append(valuesSentence);
            query.Append(" RETURNING ").Append(strColumns).Append(" INTO ").Append(strParams);

            return query;
        }

        protected override void SpecializedExecute(IDataProvider provider, string query, IEnumerable<OutputParamMapper> mappers)
        {
            // Output parameter values become available in ldOutParams only after this call, so the
            // reads below must follow it.
            provider.ExecuteQueryWithOutputParameters(query);

            foreach (var param in mappers)
            {
                // The dictionary is keyed by OutputParam without the colon prefix; a missing key
                // throws KeyNotFoundException, and a non-Dictionary ldOutParams fails the cast.
                object value = ((Dictionary<string, object>)provider.ldOutParams)[param.OutputParam];
                param.Mapper(value);
            }
        }
    }
}

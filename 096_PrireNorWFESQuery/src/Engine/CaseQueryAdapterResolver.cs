/*
 * Adapts local query resolution for case queries by changing three things. Property-value sources
 * get a "<PV>" token prefix. Oracle providers get database constants that leave object names
 * unquoted. Queries run on a read ODS runner built from the configuration given at construction.
 * The Oracle constants are built lazily, at most once per resolver instance, on the first Oracle
 * call to GetDatabaseProperties. Every other database constant is forwarded unchanged to the
 * provider's own constants object.
 */
using System;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Entities;
using PrireNor.EntityManager;
using PrireNor.EntityManager.MD;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class CaseQueryAdapterResolver : LocalDestinationResolver
    {
        /// <summary>
        /// Keeps the configuration passed to the constructor so that GetQueryRunner can build its
        /// runner from exactly that configuration.
        /// </summary>
        private CConfiguration _originalConfiguration;
        /// <summary>
        /// GetQuotedSource puts this token in place of the leading PVPrefix of property-value
        /// sources.
        /// </summary>
        protected const string PVPrefixToken = "<PV>";
        /// <summary>
        /// Its length, 2, is how many leading characters GetQuotedSource cuts from the source
        /// before adding PVPrefixToken.
        /// </summary>
        protected const string PVPrefix = "PV";
        /// <summary>
        /// Wrapped in Lazy so the factory lookup and the wrapper run only when an Oracle provider
        /// first asks for properties, and then the same object is reused.
        /// </summary>
        private Lazy<IDatabaseConstants> _oracleDBConstants;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CaseQueryAdapterResolver" /> class.
        /// </summary>
        /// <param name="decryptorService"> Query decryption service</param>
        public CaseQueryAdapterResolver(IAttributeTypeManager typeManager, CConfiguration configuration,
            IQueryDecryptor decryptorService)
            : base(typeManager, configuration, decryptorService)
        {
            _originalConfiguration = configuration;
            // The lambda reads _configuration.ProviderType when Value is first read, not here in
            // the constructor.
            _oracleDBConstants = new Lazy<IDatabaseConstants>(() =>
            {
                return new SubQueryOracleDBConstants(
                    CDatabaseFactory.getDatabaseFactory().GetDatabaseConstantsByType(_configuration.ProviderType));
            });
        }

        /// <summary>
        /// Non property-value entities return their Source unchanged. For property values, a source
        /// "PVAbc" becomes "&lt;PV&gt;" + "Abc" = "&lt;PV&gt;Abc".
        /// </summary>
        public override string GetQuotedSource(CEntity entity)
        {
            if (entity.Type != EntityType.PropertyValues) // PV's need <PV> instead of PV
                return entity.Source;
            // Substring always drops the first PVPrefix.Length characters, whatever they are, so
            // the source is assumed to start with "PV".
            return PVPrefixToken + entity.Source.Substring(PVPrefix.Length);
        }

        /// <summary>
        /// The entity argument does not affect the result; only the configured provider type
        /// decides it.
        /// </summary>
        public override IDatabaseConstants GetDatabaseProperties(CEntity entity)
        {
            // Non-Oracle providers get the factory's constants directly on each call, with no
            // wrapping or caching.
            if (_configuration.ProviderType != EProviderType.Oracle)
                return CDatabaseFactory.getDatabaseFactory()
                    .GetDatabaseConstantsByType(_configuration.ProviderType);

            // Oracle providers get the shared SubQueryOracleDBConstants instance, whose quote
            // characters are empty.
            return _oracleDBConstants.Value;
        }

        /// <summary>
        /// Asks for a read-type ODS runner instead of the base resolver's runner.
        /// </summary>
        public override IQueryRunner GetQueryRunner()
        {
            return GetOdsQueryRunner(EOdsType.Read, _originalConfiguration);
        }

        /// <summary>
        /// Decorates another IDatabaseConstants and forwards every member to it except
        /// QuotedNameOpenChar and QuotedNameCloseChar. Those two return empty strings, so any code
        /// that wraps names in these characters leaves them bare. Most members are explicit
        /// interface implementations, so they are reachable only through an IDatabaseConstants
        /// reference.
        /// </summary>
        internal class SubQueryOracleDBConstants : IDatabaseConstants
        {
            private IDatabaseConstants _dbConstants;

            /// <summary>
            /// The wrapped constants object supplies every value this class does not override.
            /// </summary>
            internal SubQueryOracleDBConstants(IDatabaseConstants dbConstants)
            {
                _dbConstants = dbConstants;
            }

            /// <summary>
            /// Unlike the other members, this one is public, so it can also be read through the
            /// class type itself.
            /// </summary>
            public string SelectWithOptionRecompile
            {
                get { return _dbConstants.SelectWithOptionRecompile; }
            }

            string IDatabaseConstants.AssignTemplate
            {
                get { return _dbConstants.AssignTemplate; }
            }

            string IDatabaseConstants.BeginSPParams
            {
                get { return _dbConstants.BeginSPParams; }
            }

            string IDatabaseConstants.BeginStatementBlock
            {
                get { return _dbConstants.BeginStatementBlock; }
            }

            bool IDatabaseConstants.CaseSensitive
            {
                get { return _dbConstants.CaseSensitive; }
            }

            string IDatabaseConstants.ConcatSymbol
            {
                get { return _dbConstants.ConcatSymbol; }
            }

            string IDatabaseConstants.ConstantQueryTemplate
            {
                get { return _dbConstants.ConstantQueryTemplate; }
            }

            string IDatabaseConstants.CurrentDate
            {
                get { return _dbConstants.CurrentDate; }
            }

            byte IDatabaseConstants.DecimalDefaultPrecision
            {
                get { return _dbConstants.DecimalDefaultPrecision; }
            }

            byte IDatabaseConstants.DecimalDefaultScale
            {
                get { return _dbConstants.DecimalDefaultScale; }
            }

            string IDatabaseConstants.DefaultConnString
            {
                get { return _dbConstants.DefaultConnString; }
            }

            bool IDatabaseConstants.DefaultValuesEnclosed
            {
                get { return _dbConstants.DefaultValuesEnclosed; }
            }

            string IDatabaseConstants.EmptyBlobValue
            {
                get { return _dbConstants.EmptyBlobValue; }
            }

            string IDatabaseConstants.EmptyString
            {
                get { return _dbConstants.EmptyString; }
            }

            bool IDatabaseConstants.EmptyStringIsNull
            {
                get { return _dbConstants.EmptyStringIsNull; }
            }

            bool IDatabaseConstants.EnabledSelectAfterChange
            {
                get { return _dbConstants.EnabledSelectAfterChange; }
            }

            string IDatabaseConstants.EndSPParams
            {
                get { return _dbConstants.EndSPParams; }
            }

            string IDatabaseConstants.EndStatementBlock
            {
                get { return _dbConstants.EndStatementBlock; }
            }

            string IDatabaseConstants.ExecQuerySentence
            {
                get { return _dbConstants.ExecQuerySentence; }
            }

            string IDatabaseConstants.ExecSPStatement
            {
                get { return _dbConstants.ExecSPStatement; }
            }

            string IDatabaseConstants.IdentityTypeModifier
            {
                get { return _dbConstants.IdentityTypeModifier; }
            }

            string IDatabaseConstants.IntegerDataTypeName
            {
                get { return _dbConstants.IntegerDataTypeName; }
            }

            string IDatabaseConstants.IntegerDefaultLength
            {
                get { return _dbConstants.IntegerDefaultLength; }
            }

            string IDatabaseConstants.KeywordDropPKIndex
            {
                get { return _dbConstants.KeywordDropPKIndex; }
            }

            string IDatabaseConstants.KeywordStorageIndex
            {
                get { return _dbConstants.KeywordStorageIndex; }
            }

            string IDatabaseConstants.KeywordStorageTable
            {
                get { return _dbConstants.KeywordStorageTable; }
            }


            int IDatabaseConstants.MaxDbIdLength
            {
                get { return _dbConstants.MaxDbIdLength; }
            }


            byte IDatabaseConstants.NumericDefaultPrecision
            {
                get { return _dbConstants.NumericDefaultPrecision; }
            }

            byte IDatabaseConstants.NumericDefaultScale
            {
                get { return _dbConstants.NumericDefaultScale; }
            }

            string IDatabaseConstants.OrderByStringTemplate
            {
                get { return _dbConstants.OrderByStringTemplate; }
            }

            /// <summary>
            /// Returns an empty string instead of the wrapped closing quote, so code that appends
            /// this character adds nothing after a name.
            /// </summary>
            string IDatabaseConstants.QuotedNameCloseChar
            {
                get { return string.Empty; }
            }

            /// <summary>
            /// Returns an empty string instead of the wrapped opening quote, so the two overrides
            /// together leave names written exactly as given.
            /// </summary>
            string IDatabaseConstants.QuotedNameOpenChar
            {
                get { return string.Empty; }
            }

            string IDatabaseConstants.SelectWithNoLock
            {
                get { return _dbConstants.SelectWithNoLock; }
            }

            string IDatabaseConstants.SetIdentiyInsertOff
            {
                get { return _dbConstants.SetIdentiyInsertOff; }
            }

            string IDatabaseConstants.SetIdentiyInsertOn
            {
                get { return _dbConstants.SetIdentiyInsertOn; }
            }

            string IDatabaseConstants.StringLenghtFunction
            {
                get { return _dbConstants.StringLenghtFunction; }
            }

            string IDatabaseConstants.UpdateWithRowLock
            {
                get { return _dbConstants.UpdateWithRowLock; }
            }

            int IDatabaseConstants.VarcharMaxLength
            {
                get { return _dbConstants.VarcharMaxLength; }
            }


            /// <summary>
            /// The casting methods, QuoteDBObject and UnquoteDBObject are forwarded as they are.
            /// Only the two quote-character properties differ from the wrapped constants.
            /// </summary>
            string IDatabaseConstants.GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName,
                string columnAlias)
            {
                return _dbConstants.GetCastingForBinaryColumnsOnSelectQueries(tableAlias, columnName, columnAlias);
            }

            string IDatabaseConstants.GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName,
                string columnAlias)
            {
                return _dbConstants.GetCastingForNTextColumnsOnSelectQueries(tableAlias, columnName, columnAlias);
            }

            string IDatabaseConstants.GetFunctionPrefix(CConfiguration oDBConf)
            {
                return _dbConstants.GetFunctionPrefix(oDBConf);
            }

            string IDatabaseConstants.GetRemoveDiacriticsSignsSentence(string text)
            {
                return _dbConstants.GetRemoveDiacriticsSignsSentence(text);
            }

            string IDatabaseConstants.QuoteDBObject(string objectName)
            {
                return _dbConstants.QuoteDBObject(objectName);
            }

            string IDatabaseConstants.replaceTopSentence(string sql, int top)
            {
                return _dbConstants.replaceTopSentence(sql, top);
            }

            string IDatabaseConstants.UnquoteDBObject(string objectName)
            {
                return _dbConstants.UnquoteDBObject(objectName);
            }
        }
    }
}

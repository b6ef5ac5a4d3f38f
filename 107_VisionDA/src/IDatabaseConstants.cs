namespace Vision.DA
{
    /// <summary>
    /// SQL fragments and limits for one vendor. GetDatabaseConstantsByType selects them by provider
    /// type, and IDataProvider.DatabaseProperties exposes the set in use.
    /// </summary>
    public interface IDatabaseConstants
    {
        string IdentityTypeModifier { get; }
        /// <summary>
        /// The members are spelled SetIdentiyInsert. Renaming them would break every implementer
        /// and caller.
        /// </summary>
        string SetIdentiyInsertOn { get; }
        string SetIdentiyInsertOff { get; }

        string AssignTemplate { get; }

        string DefaultConnString { get; }

        string BeginStatementBlock { get; }
        string EndStatementBlock { get; }

        string ExecSPStatement { get; }
        string BeginSPParams { get; }
        string EndSPParams { get; }

        bool DefaultValuesEnclosed { get; }

        string ConcatSymbol { get; }

        bool EnabledSelectAfterChange { get; }
        bool EmptyStringIsNull { get; }
        string EmptyString { get; }
        string ConstantQueryTemplate { get; }

        int MaxDbIdLength { get; }

        /// <summary>
        /// These are strings, not chars, so a vendor can use a quoting token longer than one
        /// character. UnquoteDBObject strips the first and last characters only.
        /// </summary>
        string QuotedNameOpenChar { get; }
        string QuotedNameCloseChar { get; }

        /// <summary>
        /// These defaults are bytes, in line with IParameter.Precision and IParameter.Scale.
        /// </summary>
        byte DecimalDefaultPrecision { get; }
        byte DecimalDefaultScale { get; }
        byte NumericDefaultPrecision { get; }
        byte NumericDefaultScale { get; }
        bool CaseSensitive { get; }

        string KeywordStorageTable { get; }
        string KeywordStorageIndex { get; }

        string OrderByStringTemplate { get; }

        int VarcharMaxLength { get; }

        string EmptyBlobValue { get; }

        string SelectWithNoLock { get; }

        string UpdateWithRowLock { get; }

        string KeywordDropPKIndex { get; }

        string StringLenghtFunction { get; }

        string CurrentDate { get; }

        string IntegerDataTypeName { get; }

        string GetFunctionPrefix(Vision.DA.CConfiguration oDBConf);

        /// <summary>
        /// top is the row count to apply to sql. Each vendor rewrites the statement in its own
        /// syntax.
        /// </summary>
        string replaceTopSentence(string sql, int top);

        /// <summary>
        /// Quotes a database object, for example, tables, views and so
        /// </summary>
        /// <param name="objectName">The Database object name</param>
        /// <returns>The name with quoted chars</returns>
        string QuoteDBObject(string objectName);

        /// <summary>
        /// Unquotes a database object.
        /// </summary>
        /// <param name="objectName">Name of the object.</param>
        /// <returns>The object name without first and last database specific quoted chars</returns>
        string UnquoteDBObject(string objectName);

        /// <summary>
        /// Gets the diacritics signs removed from a text value.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The text sentence with the signs removed</returns>
        string GetRemoveDiacriticsSignsSentence(string text);

        /// <summary>
        /// Gets a casting/conversion sentence if the DB needs it
        /// for a binary column using on a SELECT statement.
        /// Intended to be used for SELECT SQL's only not for WHERE condition's
        /// In DB2 that is the case to avoid 'select' query exception 'insupported datatype conversion'
        /// </summary>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columnAlias">The column alias.</param>
        /// <returns>The casting sentence (if any)</returns>
        string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias);

        /// <summary>
        /// Gets a casting/conversion sentence if the DB needs it
        /// for a NText column using on a SELECT statement.
        /// Intended to be used for SELECT SQL's only not for WHERE condition's
        /// In DB2 that is the case to avoid 'select' query exception 'insupported datatype conversion'
        /// </summary>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columnAlias">The column alias.</param>
        /// <returns>The casting sentence (if any)</returns>
        string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias);
    }
}

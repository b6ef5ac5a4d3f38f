using System;
using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// This interface  is used with DIP in order to define which database
    /// constants must be used while execute operations over database
    /// </summary>
    public interface IDatabaseConstants
    {
        /// <summary>
        /// The SetIdentiyInsert statements let explicit values be written into identity columns, as
        /// in RunInsertIdentity with an explicit key.
        /// </summary>
        string IdentityTypeModifier { get; }
        string SetIdentiyInsertOn { get; }
        string SetIdentiyInsertOff { get; }
        string AssignTemplate { get; }
        string DefaultConnString { get; }
        string BeginStatementBlock { get; }
        string EndStatementBlock { get; }
        string ExecQuerySentence { get; }
        string ExecSPStatement { get; }
        string BeginSPParams { get; }
        string EndSPParams { get; }
        bool DefaultValuesEnclosed { get; }
        string ConcatSymbol { get; }
        bool EnabledSelectAfterChange { get; }


        /// <summary>
        /// Indica si el motor de base de datos trata al empty string (o cadenas vacías) como NULL.
        /// Por ejemplo en el caso de Oracle dev propertos devolvera true porque oracle considera el empty string como null,
        /// En el caso de SQL el dev properties devuelve FALSE
        /// </summary>
        bool EmptyStringIsNull { get; }


        /// <summary>
        /// Indica el valor considerado como NULL o Cadena vacia por
        /// el motor de bases de datos, ejemplo
        /// DataProvider (SQL) -> EmptyString = "''"
        /// DataProvider (Oracle) -> EmptyString = "NULL"
        /// Es muy importante respetar para EmptyString los casing respectivos de 
        /// cada motor.
        /// </summary>
        string EmptyString { get; }


        string ConstantQueryTemplate { get; }
        /// <summary>
        /// Longest identifier the engine accepts; longer table or column names have to be
        /// shortened.
        /// </summary>
        int MaxDbIdLength { get; }
        string QuotedNameOpenChar { get; }
        string QuotedNameCloseChar { get; }


        /// <summary>
        /// Default precision and scale are used when a decimal or numeric column has none given.
        /// </summary>
        byte DecimalDefaultPrecision { get; }
        byte DecimalDefaultScale { get; }
        byte NumericDefaultPrecision { get; }
        byte NumericDefaultScale { get; }


        /// <summary>
        /// Indica si el motor de bases de datos es case sensitive o no.
        /// </summary>
        bool CaseSensitive { get; }


        string KeywordStorageTable { get; }
        string KeywordStorageIndex { get; }
        string OrderByStringTemplate { get; }
        /// <summary>
        /// Largest length for a varchar column on this engine; longer text needs a large-object
        /// type.
        /// </summary>
        int VarcharMaxLength { get; }


        /// <summary>
        /// The literal written when a BLOB column is set to empty.
        /// </summary>
        string EmptyBlobValue { get; }


        /// <summary>
        /// Query hints that are added to statements on engines that support them.
        /// </summary>
        string SelectWithNoLock { get; }
        string SelectWithOptionRecompile { get; }
        string UpdateWithRowLock { get; }
        
        /// <summary>
        /// Index remove SQL Statement for the current provider
        /// </summary>
        string KeywordDropPKIndex { get; }

        /// <summary>
        /// String Lenght function for current provider
        /// </summary>
        string StringLenghtFunction { get; }

        /// <summary>
        /// Returns the schema prefix plus a "." (dot) for the
        /// current provider, based on the provided configuration.
        /// For example oracle returns <usuario>. where <usuario> is
        /// the given username in the configuration.
        /// </summary>
        /// <param name="oDBConf">Provider configuration
        /// related to a schema</param>
        /// <returns>Prefix</returns>
        string GetFunctionPrefix(CConfiguration oDBConf);

        /// <summary>
        /// Replace te top sentence with the corresponding limit one
        /// </summary>
        /// <param name="sql"> Source sql statement</param>
        /// <param name="top">Limit</param>
        /// <returns>Reemplaced sql</returns>
        string replaceTopSentence(string sql, int top);

        string CurrentDate { get; }

        string IntegerDataTypeName { get; }
        string IntegerDefaultLength { get; }

        //Quotes database objects
        string QuoteDBObject(string objectName);
        string UnquoteDBObject(string objectName);

        string GetRemoveDiacriticsSignsSentence(string text);

        /// <summary>
        /// Casting for binary columns on select queries
        /// </summary>
        /// <param name="tableAlias">The table alias where the column is configured on</param>
        /// <param name="columnName">The column name on "real" table</param>
        /// <param name="columnAlias">The column alias if needed</param>
        /// <returns>The select column clause with the cast applied. I.e. hex(columnName) as columnAlias</returns>
        string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias);

        string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias);
    }
}

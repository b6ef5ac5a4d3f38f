using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Implementation;
using PrireNor.EntityManager.Implementation.Adapters;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Implementation
{
    /// <summary>
    /// Column name carried to null and uniqueness checks on suggested primary key columns.
    /// </summary>
    public struct ColumnInfo
    {
        public string ColumnName;
    }

    /// <summary>
    /// SchemaScopedTableName holds the table name qualified by its schema, so tables with the same
    /// name in different schemas stay apart.
    /// </summary>
    public struct TableInfo
    {
        #region Fields

        public string TableName;
        public string TableSchema;
        public string SchemaScopedTableName;

        #endregion Fields
    }

    /// <summary>
    /// Column metadata read from an external table; m_characterMaximumLength gives the declared
    /// length of text columns.
    /// </summary>
    public struct CColumnVO
    {
        public string m_sColumnName;
        public EDataType m_eDBType;
        
        /// <summary>
        /// Corresponds to CHARACTER_MAXIMUM_LENGTH column in INFORMATION_SCHEMA.COLUMNS table.
        /// Use this as an alternative to Unicode metadata if needed.
        /// </summary>
        public int m_characterMaximumLength;
    }

    /// <summary>
    /// Reads table, view, column and key metadata of an external database, and checks whether
    /// suggested key columns can serve as a primary key.
    /// </summary>
    interface IProviderVirtualMetadataDA
    {
        //Obtains the information of all the table of the model database
        List<CTableVO> GetTableMetadata(string sConn);

        //Retrieves the view metadata description
        List<CViewVO> GetViewMetadata(string sConn);

        //Obtains the metadata information of the columns of the table passed in as parameter
        List<CColumnVO> GetColumnMetadata(string sConn, TableInfo table);
        
        //Obtiene el listado de los campos primary key (puede haber varios)
        List<CPrimaryKeyVO> GetPrimaryKeyMetadata(string sConn, TableInfo table);
        
        //Obtiene el listado de columnas foraneas de una tabla
        List<CForeignVO> GetForeingKeyMetadata(string sConn, TableInfo table);

        /// <summary>
        /// Verifies if the columns has null values
        /// </summary>
        /// <param name="table"></param>
        /// <param name="suggestedPkColumns"></param>
        /// <returns>True if the suggested PKs has null values.</returns>
        int HasNullValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns);

        /// <summary>
        /// Verifies if the table/view has only unique values based on the generated pks
        /// </summary>
        /// <param name="table"></param>
        /// <param name="suggestedPkColumns"></param>
        /// <returns>True if the suggested PKs has unique values.</returns>
        int HasUniqueValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns);

        /// <summary>
        /// Obtains the underlying schema for the table
        /// </summary>
        /// <param name="table"></param>
        DataTable getSchema(string sConn, TableInfo table);
    }
}

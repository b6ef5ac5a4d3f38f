namespace PrireNor.EntityManager.DA
{
    using System;


    using Prirenor.DA;
    using Prirenor.DA.Defs;


    /// <summary>
    /// Each method only adds parameters to the caller's provider and runs on it, so the caller owns
    /// the connection and any transaction. Parameters from an earlier call on the same provider are
    /// not cleared here.
    /// </summary>
    public class DatabaseServices:IDatabaseServices
    {
        #region Methods

        #region Public

        /// <summary>
        /// Runs a procedure to update enitites, metadata table
        /// </summary>
        /// <param name="oldTableName">old Table Name</param>
        /// <param name="newTableName">new Table Name</param>
        public void RenameTable(Prirenor.DA.IDataProvider dataProvider, string oldTableName, string newTableName)
        {
            // Parameter names have no @ prefix, so they must match the procedure's own parameter
            // names. Names longer than 50 characters do not fit the declared size.
            dataProvider.AddParameter("sOldTableName", EDataType.NVarChar, 50, oldTableName);
            dataProvider.AddParameter("sNewTableName", EDataType.NVarChar, 50, newTableName);
            dataProvider.RunProc("spBA_DB_RenameTable");
        }

        /// <summary>
        /// Runs a procedure to update column properties table
        /// </summary>
        /// <param name="sOldColumn"></param>
        /// <param name="sNewColumn"></param>
        /// <param name="sTable"></param>
        public void RenameColumn(Prirenor.DA.IDataProvider dataProvider, string sOldColumn, string sNewColumn, string sTable)
        {
            // Column renames allow 80 characters, while table renames and the identity procedures
            // declare 50.
            dataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTable);
            dataProvider.AddParameter("sOldColumnName", EDataType.NVarChar, 80, sOldColumn);
            dataProvider.AddParameter("sNewColumnName", EDataType.NVarChar, 80, sNewColumn);
            dataProvider.RunProc("spBA_DB_RenameColumn");
        }

        /// <summary>
        /// Creates a new identity constraint on a table or view specified
        /// </summary>
        /// <param name="tableName">Table Name</param>
        /// <param name="identityColumn">Column Name</param>
        public void CreateIdentityConstraint(Prirenor.DA.IDataProvider dataProvider, string tableName, string identityColumn)
        {
            dataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, tableName);
            dataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, identityColumn);
            dataProvider.RunProc("spBA_DB_CreateIdentityObj");
        }

        /// <summary>
        /// Deletes the conatraint object of a table
        /// </summary>
        /// <param name="tableName">name of table</param>
        public void DeleteIdentityConstraint(Prirenor.DA.IDataProvider dataProvider, string tableName)
        {
            dataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, tableName);
            dataProvider.RunProc("spBA_DB_DeleteIdentityObj");
        }

        /// <summary>
        /// Metodo que indica si el campo se encuentra en la tabla
        /// </summary>
        /// <param name="tableName">tbl_CustomFields_AppData</param>
        /// <param name="columnName">f1</param>
        public bool ExistColumn(Prirenor.DA.IDataProvider dataProvider, string tableName, string columnName)
        {
            // Both names are uppercased in SQL. A null name is bound as an empty string, which
            // compares against an empty name instead of failing.
            string query = "SELECT COUNT(*) FROM VWBA_SYNC_ATTRIBDESCCOLUMNS WHERE TABLE_NAME = upper(@param0) AND COLUMN_NAME = upper(@param1)";
            dataProvider.AddParameter("@param0", EDataType.NVarChar, 128, tableName ?? string.Empty);
            dataProvider.AddParameter("@param1", EDataType.NVarChar, 128, columnName ?? string.Empty);
            // True only when the count is exactly 1. A column listed more than once in the view
            // counts as missing.
            return System.Convert.ToInt32(dataProvider.RunQueryScalar(query)) == 1;
        }
        #endregion Public

        #endregion Methods
    }
}

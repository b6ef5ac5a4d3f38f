/*
 * Keeps per-user setting content in BADATACATALOG and does the conversion in the database. Reads
 * wrap SettingContent in a BLOB-to-CLOB function, and the merge wraps the content parameter in the
 * matching CLOB-to-BLOB function. The function name is picked from the four constants by provider.
 * Each method opens and disposes its own UtilServer provider, so calls share no state. Text
 * travels as NVarChar parameters and comes back through ToString, with no Encoding step in C#.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


using PrireNor.Defs;

namespace PrireNor.Organization.DA
{
    /// <summary>
    /// Data catalog
    /// </summary>
    public class DataCatalogDA : IDisposable
    {
        #region Variables

        private bool disposed;
        private const string BLOB_TO_CLOB_ORACLE = "FNBA_DB_BLOBTOCLOB";
        private const string CLOB_TO_BLOB_ORACLE = "FNBA_DB_CLOBTOBLOB";
        private const string BLOB_TO_CLOB_SQL_SERVER = "dbo.fnBA_DB_BlobToClob";
        private const string CLOB_TO_BLOB_SQL_SERVER = "dbo.fnBA_DB_ClobToBlob";
        #endregion Variables
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DataCatalogDA()
        {
        }
        #endregion Constructors

        #region Interface  implementation

        /// <summary>
        /// Gets User's catalog for a setting 
        /// </summary>
        public string GetUserDataCatalog(Guid userId, string setting)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                var catalog = string.Empty;
                
                // Oracle gets the unqualified FNBA_DB_BLOBTOCLOB; any other provider, not only SQL
                // Server, gets the dbo-qualified function.
                var dbMethod = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? BLOB_TO_CLOB_ORACLE : BLOB_TO_CLOB_SQL_SERVER;
                // Only SQL Server gets the CONVERT to VARCHAR(50), which compares at most 50
                // characters; Oracle and other providers compare the parameter as bound.
                var dbUser = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@guidUser,0)" : "@guidUser";
                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";
                                
                var sql = $"SELECT {dbMethod}(SettingContent) FROM BADATACATALOG  WHERE OwnerId = {dbUser} AND SettingName = {dbSetting}";
                var userIdString = userId.ToString();
                dataProvider.AddParameter("@guidUser", EDataType.NVarChar, userIdString.Length, userIdString);
                dataProvider.AddParameter("@setting", EDataType.NVarChar, setting.Length, setting);
                var result = dataProvider.RunQueryScalar(sql);
                if (result != null)
                {
                    // The function result becomes text through ToString. A null scalar leaves the
                    // empty string, and a DBNull value would also turn into the empty string.
                    catalog = result.ToString();
                }
                return catalog;
            }
        }

        /// <summary>
        /// Gets User's catalog for a setting 
        /// </summary>
        public List<String> GetUserDataCatalogByType(string setting)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                var catalog = new List<string>();

                var dbMethod = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? BLOB_TO_CLOB_ORACLE : BLOB_TO_CLOB_SQL_SERVER;
                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";
                                
                // Every owner's row for the setting is read. The Content alias names the converted
                // column, so each row maps to one string, with DBNull giving the empty string.
                var sql = $"SELECT {dbMethod}(SettingContent) AS Content FROM BADATACATALOG  WHERE SettingName = {dbSetting}";
                dataProvider.AddParameter("@setting", EDataType.NVarChar, setting.Length, setting);
                var result = dataProvider.RunQuery(sql, "BADATACATALOG").Tables[0];
                if (result != null)
                {
                    catalog = result.AsEnumerable().Select(obj => obj["Content"].ToString()).ToList();
                }
                return catalog;
            }
        }

        /// <summary>
        /// Merge an User's a catalog for a setting
        /// </summary>
        public void MergeUserDataCatalog(Guid guidUser, string settingName, string content)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                
                // The write uses the CLOB-to-BLOB counterpart of the read function, with the same
                // choice between Oracle and other providers.
                var dbMethod = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? CLOB_TO_BLOB_ORACLE : CLOB_TO_BLOB_SQL_SERVER;
                var dbUser = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@guidUser,0)" : "@guidUser";
                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";

                // As in BinaryDataCatalogDA, Oracle needs FROM DUAL for a SELECT of bare values.
                // The closing semicolon that SQL Server requires on MERGE is left off for Oracle.
                var dbFrom = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? "FROM DUAL" : "";
                var dbEndLine = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? "" : ";";

                // A matching OwnerId and SettingName pair is overwritten and a missing one is
                // inserted, so repeated merges of one key update rather than add rows.
                var sql = $"MERGE INTO BADATACATALOG TARGET USING (select {dbUser} OwnerId, {dbSetting} SettingName, {dbMethod}(@content) SettingContent {dbFrom} ) SOURCE ON (TARGET.OwnerId = SOURCE.OwnerId AND TARGET.SettingName = SOURCE.SettingName) WHEN MATCHED THEN UPDATE SET TARGET.SettingContent = SOURCE.SettingContent WHEN NOT MATCHED THEN INSERT(OwnerId, SettingName, SettingContent) VALUES(SOURCE.OwnerId, SOURCE.SettingName, SOURCE.SettingContent){dbEndLine}";
                // All three parameters here are declared with size 4001, whereas the reads and the
                // delete size each parameter by its own string length.
                dataProvider.AddParameter("@guidUser", EDataType.NVarChar, 4001, guidUser.ToString());
                dataProvider.AddParameter("@setting", EDataType.NVarChar, 4001, settingName);
                dataProvider.AddParameter("@content", EDataType.NVarChar, 4001, content);
                dataProvider.RunQuery(sql.ToString());
            }
        }

        /// <summary>
        /// Delete User's catalog for a setting 
        /// </summary>
        public void DeleteUserDataCatalog(Guid userId, string setting)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                // Parameters are compared as bound, without the CONVERT wrapping that the reads
                // and the merge use on SQL Server.
                var sql = "DELETE BADATACATALOG  WHERE OwnerId = @guidUser AND SettingName = @setting";
                var userIdString = userId.ToString();
                dataProvider.AddParameter("@guidUser", EDataType.NVarChar, userIdString.Length, userIdString);
                dataProvider.AddParameter("@setting", EDataType.NVarChar, setting.Length, setting);
                dataProvider.RunQuery(sql);
            }
        }
        /// <summary>
        /// Disposes used resources from the class
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; each method's provider is disposed by its own using block.
            if (!disposed)
            {
                disposed = true;
            }
        }
        #endregion Interface  implementation
    }
}

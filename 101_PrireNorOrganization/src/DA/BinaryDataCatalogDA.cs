/*
 * Stores per-user setting text in BADATACATALOG as UTF-16 bytes. MergeUserDataCatalog encodes the
 * text with Encoding.Unicode and upserts it by owner and setting name. The two getters decode it
 * with the same encoding, and DeleteUserDataCatalog removes the row. Each method opens and
 * disposes its own provider from UtilServer, so calls share no connection state and need no
 * particular order. On SQL Server the owner and setting parameters are wrapped in CONVERT to
 * VARCHAR(50); on other providers they are compared as bound.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using PrireNor.Defs;

namespace PrireNor.Organization.DA
{
    /// <summary>
    /// Binary Data catalog
    /// </summary>
    public class BinaryDataCatalogDA : IDisposable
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
        public BinaryDataCatalogDA()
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

                //Check if server is Oracle.
                var isOracle = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle);

                // The CONVERT limits the compared value to 50 characters, so a longer setting name
                // is compared on its first 50 only; a Guid string such as
                // "0f8fad5b-d9cb-469f-a165-70867728950e" has 36 characters and fits.
                var dbUser = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@guidUser,0)" : "@guidUser";
                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";
                
                var sql = $"SELECT SettingContent FROM BADATACATALOG  WHERE OwnerId = {dbUser} AND SettingName = {dbSetting}";
                var userIdString = userId.ToString();
                dataProvider.AddParameter("@guidUser", EDataType.NVarChar, userIdString.Length, userIdString);
                dataProvider.AddParameter("@setting", EDataType.NVarChar, setting.Length, setting);
                var result = dataProvider.RunQueryScalar(sql);
                if (result != null)
                {
                    // Decoding with the UTF-16 encoding that the merge used restores the text, so
                    // the 4 stored bytes of "ab" read back as "ab"; with no row the empty string
                    // set above is returned.
                    catalog = Encoding.Unicode.GetString((byte[])result);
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

                //Check if server is Oracle.
                var isOracle = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle);

                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";
                                
                var sql = $"SELECT SettingContent AS Content FROM BADATACATALOG  WHERE SettingName = {dbSetting}";
                
                dataProvider.AddParameter("@setting", EDataType.NVarChar, setting.Length, setting);
                // Matches every owner's row for the setting, not one user's. Each Content value is
                // cast to byte[] and decoded, giving one string per row in database order.
                var result = dataProvider.RunQuery(sql, "BADATACATALOG").Tables[0];
                if (result != null)
                {
                    catalog = result.AsEnumerable().Select(obj => Encoding.Unicode.GetString((byte[])obj["Content"])).ToList();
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
                //Check if server is Oracle.
                var isOracle = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle);

                var dbUser = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@guidUser,0)" : "@guidUser";
                var dbSetting = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.SqlServer) ? "CONVERT(VARCHAR(50),@setting,0)" : "@setting";

                // Oracle needs FROM DUAL to select bare values. SQL Server requires a MERGE to end
                // with a semicolon, which is left off for Oracle command text.
                var dbFrom = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? "FROM DUAL" : "";
                var dbEndLine = dataProvider.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? "" : ";";

                // An existing OwnerId and SettingName pair has its content overwritten and a
                // missing one is inserted, so repeated calls for one key update rather than add
                // rows.
                var sql = $"MERGE INTO BADATACATALOG TARGET USING (select {dbUser} OwnerId, {dbSetting} SettingName, @content SettingContent {dbFrom} ) SOURCE ON (TARGET.OwnerId = SOURCE.OwnerId AND TARGET.SettingName = SOURCE.SettingName) WHEN MATCHED THEN UPDATE SET TARGET.SettingContent = SOURCE.SettingContent WHEN NOT MATCHED THEN INSERT(OwnerId, SettingName, SettingContent) VALUES(SOURCE.OwnerId, SOURCE.SettingName, SOURCE.SettingContent){dbEndLine}";
                var userIdString = guidUser.ToString();
                dataProvider.AddParameter("@guidUser", EDataType.NVarChar, userIdString.Length, userIdString);
                dataProvider.AddParameter("@setting", EDataType.NVarChar, settingName.Length, settingName);

                // Text in the Basic Multilingual Plane takes two bytes per character, so a
                // 10-character string becomes a 20-byte parameter, and that byte count is its
                // declared size.
                byte[] contentData = Encoding.Unicode.GetBytes(content);
                // Oracle gets the Image type and other providers get VarBinary. This check reads
                // dataProvider.ProviderType, not the DatabaseConfiguration value used above.
                var dataType = dataProvider.ProviderType == EProviderType.Oracle ? EDataType.Image : EDataType.VarBinary;
                dataProvider.AddParameter("@content", dataType, contentData.Length, contentData);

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
                // The parameters are compared as bound, without the SQL Server CONVERT wrapping
                // that the other queries use.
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
            // Only sets the flag; the provider each method uses is already disposed by its using
            // block.
            if (!disposed)
            {
                disposed = true;
            }
        }
        #endregion Interface  implementation
    }
}

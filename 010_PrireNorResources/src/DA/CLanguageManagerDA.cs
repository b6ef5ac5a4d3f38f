/*
 * Reads and writes the localization tables: languages in LGLANGUAGE, translated metadata values in
 * LGMDDATA keyed by LGMETADATA fields, and translated entity attributes in LGENTITYDATA keyed by
 * LGENTITYMETADATA. Every method follows the same path: it gets a fresh provider from
 * GetDataprovider, adds any parameters to it, runs one statement and releases the provider. No
 * state is shared between calls except the global cache entry that GetEnabledLanguages fills.
 * Values reach SQL either as provider parameters or as literals inlined after EscapeSqlLiteral.
 * The Exist* and ValidateLang methods return raw row counts, which callers compare with zero
 * before creating, updating or deleting.
 */
using System;
using System.Data;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Cache;
using System.Text;
using System.Linq;
using System.Resources;

namespace PrireNor.Resources.DA
{
    /// <summary>
    /// Represents the resource manager interface
    /// </summary>
    public class CLanguageManagerDA :IDisposable
    {
        /// <summary>
        /// Releases nothing, since the class has no fields and every method below creates and
        /// disposes its own provider. Implementing IDisposable still lets callers wrap the manager
        /// in a using block.
        /// </summary>
        public void Dispose()
        {
        }
        private static IDataProvider GetDataprovider()
        {
            // Builds a new provider from the default configuration on every call. The caller owns
            // it and must release it through DisposeDataProvider or a using block, as each method
            // below does.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        private static void DisposeDataProvider(IDataProvider dataProvider)
        {
            // The null check lets this be called with a provider that was never created.
            if (dataProvider != null)
            {
                dataProvider.Dispose();
                dataProvider = null;
            }
        }

        /// <summary>
        /// Doubles the single quotes of a value written inside a SQL string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The escaped value.</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Example: O'Brien becomes O''Brien, which the database reads back as O'Brien. A null
            // value stays null, and string concatenation then adds nothing for it, so the caller's
            // SQL ends up with an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        ///  Gets the language.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <returns>Datatable with the language data.</returns>
        public DataTable GetLanguage(int iIdLanguage)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT IDLGLANGUAGE, CULTURENAME, LANGUAGE, COUNTRY, STATE FROM LGLANGUAGE WHERE IDLGLANGUAGE=@IDLANGUAGE";
            #endregion

            #region Parameters
            // The parameter is attached to this provider instance, so it has to be added before
            // RunQuery is called on the same provider.
            dataProvider.AddParameter("@IDLANGUAGE", EDataType.Int, 0, iIdLanguage);
            #endregion

            // RunQuery stores its result under the name passed in, and the same name reads it back
            // out of the DataSet. If the two strings differed, the DataTableCollection indexer
            // would return null.
            DataTable dtResult = dataProvider.RunQuery(sSql, "Language").Tables["Language"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Fetch language by its culture name.
        /// </summary>
        /// <param name="cultureName">The culture name.</param>
        /// <returns>Datatable with the language data.</returns>
        public DataTable GetLanguage(string cultureName)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // Only the column side is upper-cased and the argument is compared as given, so
            // passing it in upper case, e.g. EN-US, matches however the stored name is cased.
            const string sSql = "SELECT IDLGLANGUAGE, CULTURENAME, LANGUAGE, COUNTRY, STATE FROM LGLANGUAGE WHERE UPPER(CULTURENAME)=@CULTURENAME";
            #endregion

            #region Parameters
            dataProvider.AddParameter("@CULTURENAME", EDataType.VarChar, 10, cultureName);
            #endregion

            DataTable dtResult = dataProvider.RunQuery(sSql, "Language").Tables["Language"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the languages.
        /// </summary>
        /// <returns>Datatable with the language data.</returns>
        public DataTable GetLanguages()
        {
            try
            {
                // The provider is created inside the try, so a failure to create it is wrapped as
                // well.
                IDataProvider dataProvider = GetDataprovider();

                #region Select
                // ORDER BY 2 sorts on the second selected column, CULTURENAME.
                string sSql = "SELECT IDLGLANGUAGE, CULTURENAME, LANGUAGE, COUNTRY, STATE FROM LGLANGUAGE ORDER BY 2";
                #endregion
                DataTable dtResult = dataProvider.RunQuery(sSql, "Languages").Tables["Languages"];
                DisposeDataProvider(dataProvider);

                return dtResult;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a CResourceException that carries the language error
                // number and keeps the original exception as its inner exception.
                throw new CResourceException(BaseApplicationException.ENumberError.NUMBERERRORDALANGUAGE, "Fail on Getlanguages", ex);
            }
        }

        /// <summary>
        /// Returns the languages whose STATE is 1, sorted by CULTURENAME. It reads the DataTable
        /// from the global cache under ENABLEDLANGS/1 when present and fills that entry from the
        /// database otherwise. Nothing in this class removes or refreshes the entry, so language
        /// changes made through the methods below do not show here while it stays cached.
        /// </summary>
        public DataTable GetEnabledLanguages()
        {
            try
            {
                // Search data on cache
                var data = (DataTable)CCacheManager.GlobalCache.GetData("ENABLEDLANGS", "1");
                if (data != null)
                {
                    return data;
                }

                // Consult the database
                var dataProvider = GetDataprovider();

                #region Select

                string sSql = "SELECT IDLGLANGUAGE, CULTURENAME, LANGUAGE, COUNTRY, STATE FROM LGLANGUAGE WHERE STATE=1 ORDER BY 2";
                #endregion
                var dtResult = dataProvider.RunQuery(sSql, "Languages").Tables["Languages"];

                // Save in cache
                CCacheManager.GlobalCache.Add("ENABLEDLANGS", "1", dtResult);

                DisposeDataProvider(dataProvider);

                return dtResult;
            }
            catch (Exception ex)
            {
                // Cache and query failures alike are wrapped with the same error number and
                // message as in GetLanguages.
                throw new CResourceException(BaseApplicationException.ENumberError.NUMBERERRORDALANGUAGE, "Fail on Getlanguages", ex);
            }
        }

        /// <summary>
        /// Creates the language.
        /// </summary>
        /// <param name="sLangName">  Name of the l lang.</param>
        /// <param name="sLangCode">  The s lang code.</param>
        /// <returns>return 1 if the language was Created.</returns>
        public int CreateLanguage(string sLangName, string sLangCode)
        {
            int iReturn = 0;
            IDataProvider dataProvider = GetDataprovider();

            #region Insert
            // Only LANGUAGE and COUNTRY are written. The code passed as sLangCode goes into
            // COUNTRY, the column ValidateLang checks for duplicates.
            string sSql = "INSERT INTO LGLANGUAGE (LANGUAGE, COUNTRY) VALUES (@LANGUAGE, @COUNTRY)";
            #endregion

            #region Parameters

            dataProvider.AddParameter("@LANGUAGE", EDataType.VarChar, 50, sLangName);
            dataProvider.AddParameter("@COUNTRY", EDataType.VarChar, 50, sLangCode);
            #endregion
            
            try
            {
                // RunInsertIdentity returns the identity generated for the new row, read from
                // idLgLanguage of LgLanguage. The method returns that id (e.g. 7), not a 1/0 flag,
                // and maps any value of 0 or below to 0.
                iReturn = dataProvider.RunInsertIdentity(sSql, new AppTableIdentity("LgLanguage", "idLgLanguage"));
                DisposeDataProvider(dataProvider);

                if (iReturn <= 0)
                    return 0;
            }
            catch (Exception ex)
            {
                // Only the insert is inside the try; a failure while creating the provider or
                // adding parameters propagates as it is.
                throw new CResourceException(CResourceException.ENumberError.NUMBERERRORDALANGUAGE, "Error insert Languages", ex);
            }

            return iReturn;
        }

        /// <summary>
        /// Updates the language.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="sLangName">  Name of the l lang.</param>
        /// <param name="sLangCode">  The s lang code.</param>
        /// <returns>The data using to Update.</returns>
        public int UpdateLanguage(int iIdLanguage, string sLangName, string sLangCode)
        {
            IDataProvider dataProvider = GetDataprovider();

            int iReturn = 0;

            // The two text values are inlined as quoted literals after EscapeSqlLiteral. The id is
            // an int, so its concatenation yields only digits and an optional minus sign.
            string sSql = "UPDATE LGLANGUAGE SET  LANGUAGE = '" + EscapeSqlLiteral(sLangName) + "', COUNTRY = '" + EscapeSqlLiteral(sLangCode) + "' WHERE IDLGLANGUAGE = " + iIdLanguage;

            // Whatever ExecuteQuery returns is converted with Convert.ToInt32 and passed back; a
            // null result becomes 0.
            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);
            return iReturn;
        }

        /// <summary>
        /// Deletes the language.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <returns>The data Deleted.</returns>
        public int DeleteLanguage(int iIdLanguage)
        {
            IDataProvider dataProvider = GetDataprovider();

            int iReturn = 0;

            // Only the LGLANGUAGE row is removed. ExistRelationLanguage counts the
            // LGLANGUAGECOUNTRY rows that refer to this id.
            string sSql = "DELETE LGLANGUAGE WHERE IDLGLANGUAGE = " + iIdLanguage;

            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);
            return iReturn;
        }

        /// <summary>
        /// Gets the data using to the languages language manager.
        /// </summary>
        /// <returns>A query with the data using to the languages language manager.</returns>
        public DataTable GetDataLanguages()
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // cultureDisplayName is returned under the alias LANGUAGE and ORDER BY 2 sorts on it,
            // so the list is alphabetical by display name. It keeps only STATE 1 rows, the same
            // filter as GetEnabledLanguages, but without the cache.
            string sSql = "SELECT IDLGLANGUAGE, cultureDisplayName LANGUAGE FROM LGLANGUAGE WHERE STATE = 1 ORDER BY 2";
            #endregion

            DataTable dtResult = dataProvider.RunQuery(sSql, "LGLANGUAGE").Tables["LGLANGUAGE"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the data metadata.
        /// </summary>
        /// <param name="iIdMDData">The  data metadata.</param>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetMDData(int iIdMDData)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // Looks up one LGMDDATA row by its own id, the same id that UpdateMDData(int, string)
            // matches on.
            string sSql = "SELECT IDLGLANGUAGE, IDLGMETADATA, idSurrogatekey, RESVALUE FROM LGMDDATA WHERE idLGMDData=@IDLGMDDATA";
            #endregion

            #region Parameters
            dataProvider.AddParameter("@IDLGMDDATA", EDataType.Int, 0, iIdMDData);
            #endregion

            DataTable dtResult = dataProvider.RunQuery(sSql, "LGMDDATA").Tables["LGMDDATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the data metadata.
        /// </summary>
        /// <param name="iIdLanguage">The  data metadata.</param>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetMDDataByLanguage(int iIdLanguage)
        {
            // The using block disposes the provider after the table is read, also when the query
            // throws, so no DisposeDataProvider call is needed here.
            using (IDataProvider dataProvider = GetDataprovider())
            {
                #region Select
                // Each value is inner-joined to its LGMETADATA row, so values without metadata are
                // dropped. The surrogate key is tried against RENDER, RENDERGROUP and RENDERTAB,
                // but the table-id condition lets at most one of the joins match: 63, 65 and 64
                // are the RenderResourceTable values. Example: surrogate key 12 with table id 65
                // gets GUIDRENDERGROUP from RENDERGROUP 12 and leaves GUIDRENDER and GUIDRENDERTAB
                // null. Rows for any other table get all three null.
                string sSql = "SELECT  LGMETADATA.FIELDNAME, LGMETADATA.IDBIZAGITABLE, LGMDDATA.IDLGMDDATA, LGMETADATA.IDLGMETADATA, IDSURROGATEKEY, RESVALUE, GUIDRENDER, GUIDRENDERGROUP,GUIDRENDERTAB FROM LGMDDATA" +
                                        " INNER JOIN LGMETADATA" +
                                        " ON LGMDDATA.IDLGMETADATA = LGMETADATA.IDLGMETADATA" +
                                        " LEFT JOIN RENDER" +
                                        " ON RENDER.IDRENDER = LGMDDATA.idSurrogateKey" +
                                        " AND LGMETADATA.idPrirenorTable = 63" +
                                        " LEFT JOIN RENDERGROUP" +
                                        " ON RENDERGROUP.IDRENDERGROUP = LGMDDATA.idSurrogateKey" +
                                        " AND LGMETADATA.idPrirenorTable = 65 "+
                                        " LEFT JOIN RENDERTAB"+
                                        " ON RENDERTAB.IDRENDERTAB = LGMDDATA.idSurrogateKey"+
                                        " AND LGMETADATA.idPrirenorTable = 64"+
                                        " WHERE IDLGLANGUAGE=@IDLGLANGUAGE ";
                #endregion

                #region Parameters
                dataProvider.AddParameter("@IDLGLANGUAGE", EDataType.Int, 0, iIdLanguage);
                #endregion

                return dataProvider.RunQuery(sSql, "LGMDDATA").Tables["LGMDDATA"];

            }
        }

        /// <summary>
        /// Creates the meta data.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdSurrogateKey">The  id surrogate key.</param>
        /// <param name="sResValue">  The s res value.</param>
        public void CreateMDData(int iIdMetadata, int iIdLanguage, int iIdSurrogateKey, string sResValue)
        {
            IDataProvider dataProvider = GetDataprovider();

            // The three ids are inlined as digits, and the text goes in as an N'' literal so
            // non-ASCII characters are kept as Unicode. ExistMDData counts the same
            // metadata/language/surrogate-key triple, so callers can check it first to choose
            // between this and the four-argument UpdateMDData.
            string sSql = "INSERT INTO LGMDDATA (IDLGMETADATA, IDLGLANGUAGE, IDSURROGATEKEY, RESVALUE) " +
            " VALUES (" + iIdMetadata + " , " + iIdLanguage + ", " + iIdSurrogateKey + ", N'" + EscapeSqlLiteral(sResValue) + "')";

            // RunQuery runs the insert and its result is ignored, so nothing reports how many rows
            // were added.
            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }

        /// <summary>
        /// Updates the meta data.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <param name="sResValue">  The s res value.</param>
        /// <returns>return 1 if the data was Updated.</returns>
        public int UpdateMDData(int iIdMetadata, string sResValue)
        {
            int iReturn;
            IDataProvider dataProvider = GetDataprovider();

            // Despite the parameter name, the value is matched against IDLGMDDATA, the row id
            // returned by GetMDData or GetMDDataByLanguage, not against IDLGMETADATA.
            string sSql = "UPDATE LGMDDATA SET RESVALUE = N'" + EscapeSqlLiteral(sResValue) + "' WHERE IDLGMDDATA = " + iIdMetadata;

            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Updates the meta data.
        /// </summary>
        /// <param name="iIdLGMetadata">The  id metadata.</param>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdSurrogateKey">The  id surrogate key.</param>
        /// <param name="sResValue">  The s res value.</param>
        public void UpdateMDData(int iIdLGMetadata, int iIdLanguage, int iIdSurrogateKey, string sResValue)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Matches by the metadata/language/surrogate-key triple instead of the row id. Every
            // row with that triple is updated, and no count is returned.
            string sSql = "UPDATE LGMDDATA " +
            " SET RESVALUE = N'" + EscapeSqlLiteral(sResValue) + "'" +
            " WHERE IDSURROGATEKEY = " + iIdSurrogateKey +
            " AND IDLGMETADATA = " + iIdLGMetadata +
            " AND IDLGLANGUAGE = " + iIdLanguage;

            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }

        /// <summary>
        /// Deletes the meta data.
        /// </summary>
        /// <param name="iIdSurrogateKey">The  id surrogate key.</param>
        /// <param name="iIdLGMetadata">The  id metadata.</param>
        /// <param name="iIdLanguage">The  id language.</param>
        public void DeleteMDData(int iIdSurrogateKey, int iIdLGMetadata, int iIdLanguage)
        {
            IDataProvider dataProvider = GetDataprovider();

            // Values are bound as parameters here. The argument order puts the surrogate key
            // first, unlike CreateMDData and ExistMDData.
            string sSql = "DELETE LGMDDATA WHERE IDSURROGATEKEY = @iIdSurrogateKey AND IDLGMETADATA = @iIdLGMetadata" +
                          " AND IDLGLANGUAGE = @iIdLanguage";


            dataProvider.AddParameter("@iIdSurrogateKey", EDataType.Int, 0, iIdSurrogateKey);
            dataProvider.AddParameter("@iIdLGMetadata", EDataType.Int, 0, iIdLGMetadata);
            dataProvider.AddParameter("@iIdLanguage", EDataType.Int, 0, iIdLanguage);

            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }

        #region Metadata

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetMetadata(int iIdMetadata)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT IDLGMetaData, Fieldname, idPrireNorTable FROM LGMETADATA WHERE idLGMetaData=@IDLGMETADATA";
            #endregion
            #region Parameters
            dataProvider.AddParameter("@IDLGMETADATA", EDataType.Int, 0, iIdMetadata);
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "LGMETADATA").Tables["LGMETADATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Updates the column.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <param name="sFieldName">  Name of the s field.</param>
        /// <returns>return 1 if the data was Updated.</returns>
        public int UpdateMetadata(int iIdMetadata, string sFieldName)
        {
            int iReturn;
            IDataProvider dataProvider = GetDataprovider();
            // Renames the field of one LGMETADATA row. ExistMetaData tells beforehand whether the
            // new name is already used under the same table id.
            string sSql = "UPDATE LGMETADATA SET FIELDNAME = '" + EscapeSqlLiteral(sFieldName) + "' WHERE IDLGMETADATA = " + iIdMetadata;

            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);
            return iReturn;
        }

        /// <summary>
        /// Deletes the column.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <returns>return 1 if the data was Deleted.</returns>
        public int DeleteMetadata(int iIdMetadata)
        {
            int iReturn = 0;
            IDataProvider dataProvider = GetDataprovider();

            // Removes only the LGMETADATA row; LGMDDATA rows that refer to it are not touched
            // here.
            string sSql = "DELETE LGMETADATA WHERE IDLGMETADATA = " + iIdMetadata;

            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);
            return iReturn;
        }


        /// <summary>
        /// Gets the tables metadata.
        /// </summary>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetTablesMetadata()
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // The IN subquery keeps only entries whose id appears in the table-id column of
            // LGMETADATA, so tables without localizable fields are left out. ORDER BY 2 sorts by
            // tableName.
            string sSql = "SELECT idPrirenorTables, tableName, displayNameTable FROM BABIZAGITABLES WHERE idPrirenorTables " +
                            " IN (SELECT DISTINCT IDBIZAGITABLE " +
                            " FROM LGMETADATA) ORDER BY 2";
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "TABLESMETADATA").Tables["TABLESMETADATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the sk metadata localization.
        /// </summary>
        /// <param name="sPrirenorTableName">The  prirenor table name</param>
        /// <returns>A DataTable that is result from the query SQL</returns>
        public DataTable GetSKMetadataLocalization(string sPrirenorTableName)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // The table name is used verbatim, both in FROM and as the name of the result
            // DataTable, so it must name an existing table. The comparison with ENTITY is exact
            // and case-sensitive: for ENTITY, rows with entType 3 are excluded, while entity in
            // lower case gets no filter.
            string sSql = "SELECT * FROM " + sPrirenorTableName;
            if (sPrirenorTableName == "ENTITY")
                sSql += " WHERE entType <> 3";

            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, sPrirenorTableName).Tables[sPrirenorTableName];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Returns every RENDER row with its RENDEREX id and XML, sorted by rdrType. The argument
        /// only names the result DataTable; the query is always the same. The LEFT JOIN keeps
        /// renders without a RENDEREX row, with idRenderEX and rdrXML null, and repeats a render
        /// once for each RENDEREX row it matches.
        /// </summary>
        public DataTable GetSKMDLocRenderEx(string sPrirenorTableName)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT RENDER.*, RENDEREX.idRenderEX, RENDEREX.rdrXML FROM RENDER LEFT JOIN RENDEREX ON " +
                          " RENDER.idRender = RENDEREX.idRender ORDER BY RENDER.rdrType";
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, sPrirenorTableName).Tables[sPrirenorTableName];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the fields metadata localization.
        /// </summary>
        /// <param name="iIdPrirenorTable">The  id prirenor table.</param>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetFieldsMetadataLocalization(int iIdPrirenorTable)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // Returns the localizable fields defined for one table id, the same ids that
            // GetTablesMetadata lists.
            string sSql = "SELECT IDLGMETADATA, FIELDNAME, NAMEMETADATA FROM LGMETADATA WHERE IDBIZAGITABLE = @iIdPrirenorTable";
            #endregion
            #region Parameters
            dataProvider.AddParameter("@iIdPrirenorTable", EDataType.Int, 0, iIdPrirenorTable);
            #endregion

            DataTable dtResult = dataProvider.RunQuery(sSql, "LGMETADATA").Tables["LGMETADATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the identifier metadata localization.
        /// </summary>
        /// <param name="iIdPrirenorTable">The  id prirenor table.</param>
        /// <param name="fieldName">The  field name.</param>
        /// <returns>return an entero with the data metadata.</returns>
        public int GetIdMetadataLocalization(int iIdPrirenorTable, string fieldName)
        {
            object oValue = null;
            int iReturn = 0;
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT IDLGMETADATA FROM LGMETADATA WHERE IDBIZAGITABLE = @iIdPrirenorTable AND fieldName = @sfieldName";
            #endregion

            #region Parameters
            dataProvider.AddParameter("@iIdPrirenorTable", EDataType.Int, 0, iIdPrirenorTable);
            dataProvider.AddParameter("@sfieldName", EDataType.VarChar, 40, fieldName);
            #endregion

            oValue = dataProvider.RunQueryScalar(sSql);

            // A null scalar means no matching row and leaves the result at 0.
            if (oValue != null)
                iReturn = Convert.ToInt32(oValue);

            DisposeDataProvider(dataProvider);

            return iReturn;
        }


        /// <summary>
        /// Reads the table id from the PrirenorTables string resources, not from the database: the
        /// entry named tableName holds the id as text, so "12" gives 12. A missing or empty entry
        /// gives 0, and text that is not an integer makes int.Parse throw FormatException.
        /// </summary>
        public int GetPrireNorTableId(string tableName)
        {            
            var idtable = Resources.PrirenorTables.ResourceManager.GetString(tableName);
            return string.IsNullOrEmpty(idtable) ? 0 : int.Parse(idtable);
        }

        #endregion

        #region  /// Data metadata

        /// <summary>
        /// Gets the data metadata.
        /// </summary>
        /// <param name="iIdPrirenorTable">The  id prirenor table.</param>
        /// <returns>A DataTable that is result from the query SQL</returns>
        public DataTable GetDataMetadata(int iIdPrirenorTable)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT IDLGMDDATA, IDLGMETADATA, IDLGLANGUAGE, IDSURROGATEKEY, RESVALUE FROM LGMDDATA ";
            // The subquery takes the values of every field of the given table. ORDER BY 3 sorts by
            // IDLGLANGUAGE, so the rows of one language come together.
            sSql += " WHERE IDLGMETADATA IN (SELECT IDLGMETADATA FROM LGMETADATA WHERE IDBIZAGITABLE = @iIdPrirenorTable)" +
            " ORDER BY 3";
            #endregion
            #region Parameters
            dataProvider.AddParameter("@iIdPrirenorTable", EDataType.Int, 0, iIdPrirenorTable);
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "LGMDDATA").Tables["LGMDDATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        #endregion

        #region  ///Entity Metadata

        /// <summary>
        /// Gets the data entity metadata.
        /// </summary>
        /// <param name="iIdEntityMetadata">The  entity metadata.</param>
        /// <returns>A DataTable that is result from the query SQL</returns>
        public DataTable GetEntityMetadata(int iIdEntityMetadata)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT idLGEntityMetadata, idAttrib FROM LGENTITYMETADATA WHERE idLgEntityMetadata=@IDLGENTITYMETADATA";
            #endregion
            #region Parameters
            dataProvider.AddParameter("@IDLGENTITYMETADATA", EDataType.Int, 0, iIdEntityMetadata);
            #endregion

            DataTable dtResult = dataProvider.RunQuery(sSql, "LGENTITYMETADATA").Tables["LGENTITYMETADATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the entity attrib metadata.
        /// </summary>
        /// <returns>A DataTable that is result from the query SQL</returns>
        public DataTable GetAttribEntityMetadata()
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // Lists each attribute that has entity metadata, with its entity's display name and
            // GUIDs. Through the inner join with LGENTITYMETADATA, an attribute appears once for
            // each metadata row it has, and each row carries the idLgEntityMetadata that
            // CreateEntityData and ExistEntityData expect.
            string sSql = "SELECT att.idEnt, att.idAttrib, lg.idLgEntityMetadata, ent.entDisplayName ENTITY, att.attribDisplayName ATTRIBUTE, ent.guidEnt, att.guidAttrib " +
            " FROM ATTRIB att" +
            " INNER JOIN ENTITY ent on ent.idEnt = att.idEnt " +
            " INNER JOIN LGENTITYMETADATA lg on lg.idAttrib = att.idAttrib " +
            " WHERE att.idAttrib IN (SELECT idAttrib FROM LGENTITYMETADATA)";
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "ATTRIB").Tables["ATTRIB"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        #endregion

        #region  ///Entity Data

        /// <summary>
        /// Gets the sk entity data.
        /// </summary>
        /// <param name="iIdAttrib">The  id attrib.</param>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetSKEntityData(int iIdAttrib)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // Collects the translations of one attribute in all languages by going through
            // LGENTITYMETADATA, since LGENTITYDATA holds the metadata id rather than the attribute
            // id.
            string sSql = "SELECT idLgEntityData, idLgLanguage, idLgEntityMetadata, idSurrogateKey, resValue " +
            " FROM LGENTITYDATA WHERE IDLGENTITYMETADATA IN ( " +
            " SELECT idLgEntityMetadata FROM LGENTITYMETADATA WHERE idAttrib = @iIdAttrib )";
            #endregion
            #region Parameters
            dataProvider.AddParameter("@iIdAttrib", EDataType.Int, 0, iIdAttrib);
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "LGENTITYTADATA").Tables["LGENTITYTADATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Builds SELECT key, attribute FROM table from three identifiers inserted verbatim, so all
        /// three must be existing names. For example, ("ID", "NAME", "T1") gives SELECT ID, NAME
        /// FROM T1. The table name also names the returned DataTable.
        /// </summary>
        public DataTable GetValuesAttrib(string sIdSurrogateKey, string sAttrib, string sTableAttrib)
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            string sSql = "SELECT " + sIdSurrogateKey + ", " + sAttrib + " FROM " + sTableAttrib;
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, sTableAttrib).Tables[sTableAttrib];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Creates the entity metadata.
        /// </summary>
        /// <param name="iIdAttrib">The  id attrib.</param>
        /// <returns>The data using to create.</returns>
        public int CreateEntityMetadata(int iIdAttrib)
        {
            int iReturn = 0;
            IDataProvider dataProvider = GetDataprovider();

            #region Insert
            string sSql = "INSERT INTO LGENTITYMETADATA (IDATTRIB) VALUES (@IDATTRIB)";
            #endregion
            #region Parameters

            dataProvider.AddParameter("@IDATTRIB", EDataType.Int, 0, iIdAttrib);

            #endregion
            try
            {
                // Returns the generated idLgEntityMetadata, not a flag. A value of 0 or less
                // becomes 0, and insert failures are rethrown with the entity error number.
                iReturn = dataProvider.RunInsertIdentity(sSql, new AppTableIdentity("LgEntityMetadata", "idLgEntityMetadata"));
                DisposeDataProvider(dataProvider);

                if (iReturn <= 0)
                    return 0;
            }
            catch (Exception ex)
            {
                throw new CResourceException(CResourceException.ENumberError.NUMBERERRORDAENTITY, "Error insert EntityMetadata", ex);
            }

            return iReturn;
        }

        public int UpdateEntityMetadata()
        {
            return 0;
        }

        /// <summary>
        /// Deletes the entity metadata.
        /// </summary>
        /// <param name="iIdEntityMetadata">The  id entity metadata.</param>
        /// <returns>The data using Deleted.</returns>
        public int DeleteEntityMetadata(int iIdEntityMetadata)
        {
            int iReturn = 0;
            IDataProvider dataProvider = GetDataprovider();

            // Removes only the metadata row; LGENTITYDATA rows keyed by this id are not deleted
            // here.
            string sSql = "DELETE LGENTITYMETADATA WHERE IDLGENTITYMETADATA = " + iIdEntityMetadata;

            iReturn = Convert.ToInt32(dataProvider.ExecuteQuery(sSql));
            DisposeDataProvider(dataProvider);
            return iReturn;
        }

        #region  ///Entity Data

        /// <summary>
        /// Gets the entity data.
        /// </summary>
        /// <returns>A DataTable that is result from the query SQL.</returns>
        public DataTable GetEntityData()
        {
            IDataProvider dataProvider = GetDataprovider();

            #region Select
            // ORDER BY 2 sorts by IDLGLANGUAGE. IDSURROGATEKEY is not selected here, unlike in
            // GetEntityDataByLanguage.
            string sSql = "SELECT IDLGENTITYDATA, IDLGLANGUAGE, IDLGENTITYMETADATA, RESVALUE FROM LGENTITYDATA ORDER BY 2";
            #endregion
            DataTable dtResult = dataProvider.RunQuery(sSql, "LGENTITYDATA").Tables["LGENTITYDATA"];
            DisposeDataProvider(dataProvider);

            return dtResult;
        }

        /// <summary>
        /// Gets the data entity metadata by language.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <returns>A DataTable that is result from the query SQL</returns>
        public DataTable GetEntityDataByLanguage(int iIdLanguage)
        {
            using (IDataProvider dataProvider = GetDataprovider())
            {
                #region Select
                // The LEFT JOIN keeps translations whose metadata row is missing, with IDATTRIB
                // null, so callers have to allow for a null attribute id.
                string sSql = "SELECT ED.IDLGENTITYDATA, ED.IDLGLANGUAGE, ED.IDLGENTITYMETADATA, ED.IDSURROGATEKEY, ED.RESVALUE, EM.IDATTRIB FROM LGENTITYDATA ED " +
                    "LEFT JOIN LGENTITYMETADATA EM ON ED.IDLGENTITYMETADATA = EM.IDLGENTITYMETADATA WHERE ED.IDLGLANGUAGE=@IDLGLANGUAGE";
                #endregion
                #region Parameters
                dataProvider.AddParameter("@IDLGLANGUAGE", EDataType.Int, 0, iIdLanguage);
                #endregion

                return dataProvider.RunQuery(sSql, "LGENTITYDATA").Tables["LGENTITYDATA"];
            }
        }

        /// <summary>
        /// Creates the entity data.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdEntityMetadata">The  id entity metadata.</param>
        /// <param name="sSurrogateKey">  The surrogate key.</param>
        /// <param name="sResValue">  The s res value.</param>
        public void CreateEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey, string sResValue)
        {
            IDataProvider dataProvider = GetDataprovider();

            // Here the surrogate key is a string and goes in as a quoted, escaped literal, unlike
            // the integer key of LGMDDATA. The value uses an N'' literal to keep Unicode text.
            string sSql = "INSERT INTO LGENTITYDATA " +
            " (idLgLanguage, idLgEntityMetadata, idSurrogateKey, resValue) " +
            " VALUES " +
            " (" + iIdLanguage + ", " + iIdEntityMetadata + ", '" + EscapeSqlLiteral(sSurrogateKey) + "', N'" + EscapeSqlLiteral(sResValue) + "')";

            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }

        /// <summary>
        /// Updates the entity data.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdEntityMetadata">The  id entity metadata.</param>
        /// <param name="sSurrogateKey">  The surrogate key.</param>
        /// <param name="sResValue">  The s res value.</param>
        public void UpdateEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey, string sResValue)
        {
            IDataProvider dataProvider = GetDataprovider();

            // Updates every row with this language, metadata id and surrogate key, with the key
            // compared as a quoted literal; no count is returned.
            string sSql = "UPDATE LGENTITYDATA SET resValue = N'" + EscapeSqlLiteral(sResValue) + "'" +
            " WHERE idLgLanguage = " + iIdLanguage +
            " AND idLgEntityMetadata = " + iIdEntityMetadata +
            " AND idSurrogateKey = '" + EscapeSqlLiteral(sSurrogateKey) + "'";

            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }

        /// <summary>
        /// Deletes the entity data.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdEntityMetadata">The  id entity metadata.</param>
        /// <param name="sSurrogateKey">  The surrogate key.</param>
        public void DeleteEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey)
        {
            IDataProvider dataProvider = GetDataprovider();

            // Uses the same triple as UpdateEntityData, bound as parameters, with the surrogate
            // key declared as VarChar of length 255.
            string sSql = "DELETE LGENTITYDATA " +
            " WHERE idLgLanguage = @iIdLanguage AND idLgEntityMetadata = @iIdEntityMetadata " +
            " AND idSurrogateKey = @sSurrogateKey";

            dataProvider.AddParameter("@iIdLanguage", EDataType.Int, 0, iIdLanguage);
            dataProvider.AddParameter("@iIdEntityMetadata", EDataType.Int, 0, iIdEntityMetadata);
            dataProvider.AddParameter("@sSurrogateKey", EDataType.VarChar, 255, sSurrogateKey);

            dataProvider.RunQuery(sSql);
            DisposeDataProvider(dataProvider);
        }
        #endregion
        #endregion


        /// <summary>
        /// Exists the data.
        /// </summary>
        /// <param name="sTable">  The s table.</param>
        /// <param name="sField">  The s field.</param>
        /// <param name="sData">  The s data.</param>
        /// <returns> return 1 if the data is exists.</returns>
        public int ExistsData(string sTable, string sField, string sData)
        {
            IDataProvider dataProvider = GetDataprovider();

            // The table and field names are inserted verbatim; only the value is escaped. The
            // result is the number of matching rows, not a 0/1 flag: three matches return 3.
            string sSql = "SELECT COUNT(*) FROM " + sTable + " WHERE " + sField + " = '" + EscapeSqlLiteral(sData) + "'";

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Validates the languages.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="sLangCode">  The s lang code.</param>
        /// <returns> return 1 if the languages is valid.</returns>
        public int ValidateLang(int iIdLanguage, string sLangCode)
        {
            IDataProvider dataProvider = GetDataprovider();

            // Counts other languages that already use this code in COUNTRY, leaving out the row
            // being edited; 0 means no other language uses the code. For a new language pass 0, an
            // id that CreateLanguage never returns for a created row. ValidateLang(0, "fr") then
            // counts every row whose COUNTRY is fr.
            string sSql = "SELECT COUNT(*) FROM LGLANGUAGE WHERE COUNTRY = '" + EscapeSqlLiteral(sLangCode) + "' AND IDLGLANGUAGE <> " + iIdLanguage;

            int iExist = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iExist;
        }

        /// <summary>
        /// Exists the relation language.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <returns>return 1 if the relations languages exist.</returns>
        public int ExistRelationLanguage(int iIdLanguage)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Counts LGLANGUAGECOUNTRY rows linked to the language; a nonzero result means the
            // language is still referenced there.
            string sSql = "SELECT COUNT(*) FROM LGLANGUAGECOUNTRY WHERE IDLGLANGUAGE = " + iIdLanguage;

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Exists the relation country.
        /// </summary>
        /// <param name="iIdCountry">The  id country.</param>
        /// <returns>return 1 if the relations countrys exist.</returns>
        public int ExistRelationCountry(int iIdCountry)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Counts LGLANGUAGECOUNTRY rows linked to the country; a nonzero result means the
            // country is still referenced there.
            string sSql = "SELECT COUNT(*) FROM LGLANGUAGECOUNTRY WHERE IDCOUNTRY = " + iIdCountry;

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Exists the lang country.
        /// </summary>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdCountry">The  id country.</param>
        /// <returns>return 1 if the lang countrys exist.</returns>
        public int ExistLangCountry(int iIdLanguage, int iIdCountry)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Counts rows linking this exact language and country; any value above 0 means the
            // pair is already linked.
            string sSql = "SELECT COUNT(*) FROM LGLANGUAGECOUNTRY " +
            " WHERE IDLANGUAGE = " + iIdLanguage +
            " AND IDCOUNTRY = " + iIdCountry;

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Exists the meta data.
        /// </summary>
        /// <param name="iIdMetadata">The  id metadata.</param>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <param name="iIdSurrogateKey">The  id surrogate key.</param>
        /// <returns> return 1 if the data exists.</returns>
        public int ExistMDData(int iIdMetadata, int iIdLanguage, int iIdSurrogateKey)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Counts rows for the metadata/language/surrogate-key triple, the same key that
            // CreateMDData inserts and the four-argument UpdateMDData matches. A result above 0
            // means the triple already has a value.
            string sSql = "SELECT COUNT(IDLGMDDATA) FROM LGMDDATA WHERE IDLGMETADATA = @iIdMetadata " +
            " AND IDLGLANGUAGE = @iIdLanguage AND IDSURROGATEKEY  = @iIdSurrogateKey";

            dataProvider.AddParameter("@iIdMetadata", EDataType.Int, 0, iIdMetadata);
            dataProvider.AddParameter("@iIdLanguage", EDataType.Int, 0, iIdLanguage);
            dataProvider.AddParameter("@iIdSurrogateKey", EDataType.Int, 0, iIdSurrogateKey);

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Exists the meta data.
        /// </summary>
        /// <param name="sFieldName">  Name of the s field.</param>
        /// <param name="iIdPrirenorTable">The  id prirenor table.</param>
        /// <returns>return 1 if the metadata exist.</returns>
        public int ExistMetaData(string sFieldName, int iIdPrirenorTable)
        {
            IDataProvider dataProvider = GetDataprovider();
            // The count is limited to one table id, so the same field name may exist under
            // different tables.
            string sSql = "SELECT COUNT(*) FROM LGMETADATA " +
            " WHERE FIELDNAME = '" + EscapeSqlLiteral(sFieldName) + "' AND IDBIZAGITABLE = " + iIdPrirenorTable; ;

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Exists the entity data.
        /// </summary>
        /// <param name="iIdEntityMetaData">The  id entity meta data.</param>
        /// <param name="iIdLanguage">The  id language.</param>
        /// <returns> return 1 if the entitydata exist.</returns>
        public int ExistEntityData(int iIdEntityMetaData, int iIdLanguage)
        {
            IDataProvider dataProvider = GetDataprovider();
            // The surrogate key is not part of the filter, so every row for this metadata id and
            // language is counted: rows for keys A and B give 2.
            string sSql = "SELECT COUNT(*) FROM LGENTITYDATA " +
            " WHERE IDLGENTITYMETADATA = " + iIdEntityMetaData +
            " AND IDLGLANGUAGE = " + iIdLanguage;

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }

        /// <summary>
        /// Gets the identifier attribute entity parameter.
        /// </summary>
        /// <param name="sEntSurrogateKey">The  ent surrogate key.</param>
        /// <param name="sAttrib">  The attrib.</param>
        /// <returns>return an entero with data.</returns>
        public int GetIdAttribEntParam(string sEntSurrogateKey, string sAttrib)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Finds the attribute by its entity's surrogate key and its attribSrc; if several
            // entities share that key, the IN subquery accepts attributes from any of them. When
            // nothing matches and RunQueryScalar yields null, Convert.ToInt32 returns 0.
            string sSql = "SELECT idAttrib FROM ATTRIB " +
                          " WHERE idEnt IN (SELECT idEnt FROM ENTITY " +
                          " WHERE entSurrogateKey = '" + EscapeSqlLiteral(sEntSurrogateKey) + "') AND attribSrc = '" + EscapeSqlLiteral(sAttrib) + "'";

            int iReturn = Convert.ToInt32(dataProvider.RunQueryScalar(sSql));
            DisposeDataProvider(dataProvider);

            return iReturn;
        }
    }
}

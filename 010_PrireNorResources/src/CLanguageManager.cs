using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using PrireNor.Cache;
using PrireNor.Resources.DA;

namespace PrireNor.Resources 
{	
	/// <summary>
	/// It makes all operations for languages and translations
	/// </summary>
	public class CLanguageManager
	{
		#region Attributes Definitions
		/// <summary>
		/// Each manager owns its own data-access instance; the class keeps no other state besides
		/// the shared global cache.
		/// </summary>
		private CLanguageManagerDA languageManagerDA = new CLanguageManagerDA(); 
		#endregion
		#region Methods 
        #region Methods to LanguageManager
		/// <summary>
		/// Gets a culture info from the data base
		/// </summary>
		/// <param name="iIdLanguage">Language instance identifier</param>
		/// <returns>Culture info for the specified language from the data base</returns>
		public CLanguage GetLanguage(int iIdLanguage)
		{
			CLanguage language = null;
			DataTable languagesData = this.languageManagerDA.GetLanguage(iIdLanguage);
			
			// Returns null when the id is not found rather than throwing.
			if (languagesData != null && languagesData.Rows.Count > 0)
			{
				DataRow row = languagesData.Rows[0];
				language = new CLanguage(Convert.ToInt32(row["idLGLanguage"]), row["CultureName"].ToString(), row["Country"].ToString(),row["Language"].ToString(),Convert.ToBoolean(row["State"]));
			}
			return language; 
		}

		/// <summary>
		/// Gets a culture info from the data base
		/// </summary>
		/// <param name="cultureName">Language instance culture name</param>
		/// <returns>Culture info for the specified language from the data base</returns>
		public CLanguage GetLanguage(string cultureName)
		{            
            // Lookups by culture name go through the global cache under the "LNGPRFX" prefix, so
            // repeated calls skip the database.
            var result = (DataTable)CCacheManager.GlobalCache.GetData("LNGPRFX", cultureName);
            if (result == null)
            {
                result = this.languageManagerDA.GetLanguage(cultureName);
                // The result is cached even when it is null or empty, and no method here removes
                // it, so updates and deletes made through this class do not refresh cached
                // lookups.
                CCacheManager.GlobalCache.Add("LNGPRFX", cultureName, result);
            }
			
			CLanguage language = null;
			
			if (result != null && result.Rows.Count > 0)
			{
				DataRow row = result.Rows[0];
                language = new CLanguage(Convert.ToInt32(row["idLGLanguage"]), row["CultureName"].ToString(), row["Country"].ToString(), row["Language"].ToString(), Convert.ToBoolean(row["State"]));
			}
			return language;
		}
		
		/// <summary>
		/// Gets all available languages
		/// </summary>
		public ArrayList GetLanguages()
		{
			ArrayList arrayLanguages = new ArrayList();
			DataTable languagesData = this.languageManagerDA.GetLanguages();
			
			if (languagesData != null)
			{
				// Columns are resolved once outside the loop so each row is indexed by column
				// object instead of by name.
				DataColumn colIdLanguage = languagesData.Columns["idLGLanguage"];
				DataColumn colCultureName = languagesData.Columns["CultureName"];
				DataColumn colCountry = languagesData.Columns["Country"];
				DataColumn colLanguage = languagesData.Columns["Language"];
				DataColumn colState = languagesData.Columns["State"];
				
				foreach (DataRow row in languagesData.Rows)
				{
					CLanguage lg = new CLanguage(Convert.ToInt32(row[colIdLanguage]), row[colCultureName].ToString(), row[colCountry].ToString(), row[colLanguage].ToString(), Convert.ToBoolean(row[colState]));
					arrayLanguages.Add(lg);
				}
			}
			return arrayLanguages;			
		}

		/// <summary>
		/// Get all available languages enabled
		/// </summary>
		public ArrayList GetEnabledLanguages()
		{
			ArrayList arrayLanguages = new ArrayList();
			DataTable languagesData = this.languageManagerDA.GetEnabledLanguages();
			
			if (languagesData != null)
			{
				DataColumn colIdLanguage = languagesData.Columns["idLGLanguage"];
				DataColumn colCultureName = languagesData.Columns["CultureName"];
				DataColumn colCountry = languagesData.Columns["Country"];
				DataColumn colLanguage = languagesData.Columns["Language"];
				DataColumn colState = languagesData.Columns["State"];
				
				foreach (DataRow row in languagesData.Rows)
				{
					CLanguage lg = new CLanguage(Convert.ToInt32(row[colIdLanguage]), row[colCultureName].ToString(), row[colCountry].ToString(), row[colLanguage].ToString(), Convert.ToBoolean(row[colState]));
					arrayLanguages.Add(lg);
				}
			}
			return arrayLanguages;			
		}

		/// <summary>
		/// Creates a new culture
		/// </summary>
		/// <param name="sLangName">Language name</param>
		/// <param name="sLangCode">Language code</param>
		public int CreateLanguage(string sLangName, string sLangCode)
		{
		    // A language code that already exists is not inserted; 0 is returned in that case, so
		    // 0 means rejected rather than an id.
		    if(Convert.ToInt32(this.languageManagerDA.ExistsData("LGLANGUAGE", "LANGUAGECODE", sLangCode)) == 0)
		    {
				return this.languageManagerDA.CreateLanguage(sLangName, sLangCode);	
			}
            return 0;
		}
		
		/// <summary>
		/// Updates a specific culture
		/// </summary>
		/// <param name="iIdLanguage">Language identifier</param>
		/// <param name="sLangName">Language name</param>
		/// <param name="sLangCode">Language code</param>
		public int UpdateLanguage(int iIdLanguage, string sLangName, string sLangCode)
		{
			// The update only proceeds when the validation count is zero; otherwise it returns 0
			// without writing.
			if(Convert.ToInt32(this.languageManagerDA.ValidateLang(iIdLanguage, sLangCode)) == 0)
			{
				return this.languageManagerDA.UpdateLanguage(iIdLanguage, sLangName, sLangCode);				
			} 
			return 0;
		}
		
		/// <summary>
		/// Deletes a specific culture
		/// </summary>
		/// <param name="iIdLanguage">Language identifier</param>
		public int DeleteLanguage(int iIdLanguage)
		{
			// A language still referenced by other rows is not deleted and 0 is returned.
			if(Convert.ToInt32(this.languageManagerDA.ExistRelationLanguage(iIdLanguage)) == 0)
			{
				return this.languageManagerDA.DeleteLanguage(iIdLanguage);
			}
			return 0;
		}
		
		/// <summary>
		/// Gets all MetadataData tables
		/// </summary>
		public DataTable GetDataLanguages()
		{
			return this.languageManagerDA.GetDataLanguages();
		}
        #endregion
        #region methods to MDData

		/// <summary>
		/// Gets a MDData
		/// </summary>
		/// <param name="idMDData">It is the idLGMDData</param>
		public CMDData GetMDData(int idMDData)
		{
			CMDData lgMDData = null;
			DataTable mdData = this.languageManagerDA.GetMDData(idMDData);
			// No null check here, unlike GetLanguage; the data-access call is expected to return a
			// table.
			if(mdData.Rows.Count > 0)
			{
				DataRow row = mdData.Rows[0];
				CMDMetaData mdMetaData = this.GetMetadata(Convert.ToInt32(row["idLGMetaData"]));
				// Runs two extra database queries per record, one for metadata and one for
				// language.
				CLanguage lgLanguage = this.GetLanguage(Convert.ToInt32(row["idLGLanguage"]));
				lgMDData = new CMDData(Convert.ToInt32(row["idLGMDData"]), mdMetaData, lgLanguage, Convert.ToInt32(row["idSurrogatekey"]), row["resValue"].ToString());
			}
			
			return lgMDData;
		}
		
		/// <summary>
		/// Gets a MDData
		/// </summary>
        /// <param name="idMDData">The idLGMDData</param>
		public CMDData GetMDData(int idMDData, CLanguage language)
		{
			CMDData lgMDData = null;
			DataTable mdData = this.languageManagerDA.GetMDData(idMDData);
			if(mdData.Rows.Count > 0)
			{
				DataRow row = mdData.Rows[0];
				CMDMetaData mdMetaData = this.GetMetadata(Convert.ToInt32(row["idLGMetaData"]));
				// Uses the caller's language and id instead of the stored ones, saving the
				// language lookup.
				lgMDData = new CMDData(idMDData, mdMetaData, language, Convert.ToInt32(row["idSurrogatekey"]), row["resValue"].ToString());
			}
			
			return lgMDData;
		}

		/// <summary>
		/// Get all the resources for one language
		/// </summary>
		public IEnumerable<CMDData> GetMDDataByLanguage(CLanguage language)
		{
			List<CMDData> result = new List<CMDData>();
			// Throws if language is null; only its IdLanguage is sent to storage.
			var mdDataByLanguages = this.languageManagerDA.GetMDDataByLanguage(language.IdLanguage);
			foreach(DataRow row in mdDataByLanguages.Rows)
			{
                // The factory decides per row whether a render-specific subclass is built.
                CMDData lgMDData = PrireNor.Resources.CMDDataFactory.GetCMDData(row, language); 
				result.Add(lgMDData);
			}
			return result;
		}
		
		/// <summary>
		/// Creates a new MDData
		/// </summary>
		public void CreateMDData(int iIdMetadata, int iIdLanguage, int iIdSurrogateKey, string sResValue)
		{
			this.languageManagerDA.CreateMDData(iIdMetadata, iIdLanguage, iIdSurrogateKey, sResValue);
		}
		
		/// <summary>
		/// Updates a MDData
		/// </summary>
		public int UpdateMDData(int iIdMetadata, string sResValue)
		{
			return this.languageManagerDA.UpdateMDData(iIdMetadata, sResValue);
		}

		
		/// <summary>
		/// Updates a MDData
		/// </summary>
		/// <param name="iIdLGMetadata">Id LGMetaData</param>
		/// <param name="iIdLanguage">Id culture info</param>
		/// <param name="iIdSurrogateKey">Entity surrogate key</param>
		/// <param name="sResValue">Translation</param>
		public void UpdateMDData(int iIdLGMetadata, int iIdLanguage, int iIdSurrogateKey, string sResValue)
		{
			this.languageManagerDA.UpdateMDData(iIdLGMetadata, iIdLanguage, iIdSurrogateKey, sResValue);
		}
		
		/// <summary>
		/// Deletes a MDData
		/// </summary>
		/// <param name="iIdLGMetadata">LGMetadata metadata</param> 
		public void DeleteMDData(int iIdSurrogateKey, int iIdLGMetadata, int iIdLanguage)
		{
			this.languageManagerDA.DeleteMDData(iIdSurrogateKey, iIdLGMetadata, iIdLanguage);	
		}
		#endregion
		#region methods to Metadata

		/// <summary>
		/// Gets a metadata definition for the localization
		/// </summary>
		/// <param name="iIdMetadata">Metadata identifier</param>
		public CMDMetaData GetMetadata(int iIdMetadata)
		{
			CMDMetaData metadata = null;
			DataTable languagesData = this.languageManagerDA.GetMetadata(iIdMetadata);
			
			if(languagesData != null && languagesData.Rows.Count > 0)
			{
				DataRow row = languagesData.Rows[0];
				metadata = new CMDMetaData(Convert.ToInt32(row["idLGMetaData"]), row["FieldName"].ToString(), Convert.ToInt32(row["idPrireNorTable"])); 
			}
			
			return metadata;
		}
		
		/// <summary>
		/// Updates a specific MetaData
		/// </summary>
		/// <param name="iIdMetadata">Metadata identifier</param>
		/// <param name="sFieldName">Field name to be localized</param>
		public int UpdateMetadata(int iIdMetadata, string sFieldName)
		{
			return this.languageManagerDA.UpdateMetadata(iIdMetadata, sFieldName);
		}

		/// <summary>
		/// Deletes a specific metadata
		/// </summary>
		public int DeleteMetadata(int iIdMetadata)
		{
			return this.languageManagerDA.DeleteMetadata(iIdMetadata);
		}

		/// <summary>
		/// Gets all metadata tables
		/// </summary>
		public DataTable GetTablesMetadata()
		{
			return this.languageManagerDA.GetTablesMetadata();
		}
		
		/// <summary>
		/// Gets Surrogate Key, Id and other localizable attributes (this localization is for render page)
		/// </summary>
		/// <param name="sPrirenorTableName">Name of the PrireNor Table</param>
		public DataTable GetSKMetadataLocalization(string sPrirenorTableName)
		{
			return this.languageManagerDA.GetSKMetadataLocalization(sPrirenorTableName);
		}

		/// <summary>
		/// Gets Surrogate Key, Id and other localizable attributes (this localization is for render page, RAD Only)
		/// </summary>
		/// <param name="sPrirenorTableName">Name of the PrireNor Table</param>
		public DataTable GetSKMDLocRenderEx(string sPrirenorTableName)
		{
			return this.languageManagerDA.GetSKMDLocRenderEx(sPrirenorTableName);
		}
		
		/// <summary>
		/// Gets all the attributes of the entity
		/// </summary>
		public DataTable GetFieldsMetadataLocalization(int iIdPrirenorTable)
		{
			return this.languageManagerDA.GetFieldsMetadataLocalization(iIdPrirenorTable);
		}
		
		/// <summary>
		/// Gets table identifier
		/// </summary>
		/// <param name="tableName">Gets table identifier</param>
		public int GetPrireNorTableId(string tableName)
		{
			return this.languageManagerDA.GetPrireNorTableId(tableName);
		}

		/// <summary>
		/// Gets Id of Metadata localization by entity and attribute
		/// </summary>
		public int GetIdMetadataLocalization(int iIdPrirenorTable, string fieldName)
		{
			return this.languageManagerDA.GetIdMetadataLocalization(iIdPrirenorTable, fieldName);
		}

		/// <summary>
		/// Gets data of the entity
		/// </summary>
		public DataTable GetDataMetadata(int iIdPrirenorTable)
		{
			return this.languageManagerDA.GetDataMetadata(iIdPrirenorTable);
		}
		#endregion
		#region methods to EntityData

		/// <summary>
		/// Gets the entity metadata associated with the data row
		/// </summary>
		/// <param name="drEntityData">Entity data row</param>
		/// <returns>Entity metadata associted with the data row</returns>
		public CEntityResourceMetadata GetEntityMetadata(DataRow drEntityData)
		{
			int iIdLGEntityMetadata = Convert.ToInt32(drEntityData["IDLGENTITYMETADATA"]);
			// A null attribute column becomes a null int instead of failing in Convert.ToInt32.
			int? iIdAttrib = drEntityData["IDATTRIB"] == DBNull.Value ? (int?)null
							: Convert.ToInt32(drEntityData["IDATTRIB"]);

			CEntityResourceMetadata oEntityMetadata = null;
			// Rows without an attribute yield no metadata object, so callers receive null.
			if (iIdAttrib.HasValue)
			{
                oEntityMetadata = new CEntityResourceMetadata(iIdLGEntityMetadata, iIdAttrib.Value);
			}

			return oEntityMetadata;
		}

        public DataTable GetAttribEntityMetadata()
		{
            return this.languageManagerDA.GetAttribEntityMetadata();
		}
        		
        public DataTable GetSKEntityData(int iIdAttrib)
        {
            return this.languageManagerDA.GetSKEntityData(iIdAttrib);
        }
        
        public DataTable GetValuesAttrib(string sIdSurrogateKey, string sAttrib, string sTableAttrib)
        {
            return this.languageManagerDA.GetValuesAttrib(sIdSurrogateKey, sAttrib, sTableAttrib);
        }
		
		/// <summary>
		/// Creates an entity metadata
		/// </summary>
		/// <param name="iIdAttrib">Entity attribute identifier</param>
		/// <returns>Entity metadata identifier</returns>
		public int CreateEntityMetadata(int iIdAttrib)
		{
			// The attribute id is sent as text to the generic existence check; an attribute that
			// already has metadata returns 0.
			if(Convert.ToInt32(this.languageManagerDA.ExistsData("LGENTITYMETADATA", "IDATTRIB", iIdAttrib.ToString())) == 0)
			{
				return this.languageManagerDA.CreateEntityMetadata(iIdAttrib);
			}
            return 0;
		}
		
		/// <summary>
		/// Updates a Metadata
		/// </summary>
		public int UpdateEntityMetadata()
		{
			return 0;
		}
		
		/// <summary>
		/// Deletes an entity metadata
		/// </summary>
		/// <param name="iIdEntityMetadata">Entity metadata identifier</param>
		/// <returns>Affected rows quantity</returns>
		public int DeleteEntityMetadata(int iIdEntityMetadata)
		{			
			// Metadata still referenced by entity data rows is kept and 0 is returned.
			if(Convert.ToInt32(this.languageManagerDA.ExistsData("LGENTITYDATA", "IDLGENTITYMETADATA", iIdEntityMetadata.ToString())) == 0)
			{
				return this.languageManagerDA.DeleteEntityMetadata(iIdEntityMetadata);
			}
			return 0;
		}
		
		/// <summary>
		/// Gets all the entity resources data
		/// </summary>
		public DataTable GetEntityData()
		{
			return this.languageManagerDA.GetEntityData();
		}

		/// <summary>
		/// Gets all the entity resources data for the specified culture
		/// </summary>
		/// <param name="language">Language instance</param>
		/// <returns>Data container with all resources for the specified language</returns>
        public IEnumerable<CEntityResourceData> GetEntityDataByLanguage(CLanguage language)
		{
            List<CEntityResourceData> allResources = new List<CEntityResourceData>();

            DataTable oEntityDataRows = this.languageManagerDA.GetEntityDataByLanguage(language.IdLanguage);
            foreach (DataRow oRow in oEntityDataRows.Rows)
            {				
				// This value is not used; the constructor below reads the same column again.
				int iIdLGEntityData = Convert.ToInt32(oRow["IDLGENTITYDATA"]);
                CEntityResourceMetadata entityMetadata = this.GetEntityMetadata(oRow);
                // Every resource shares the passed language instance; metadata may be null for
                // rows without an attribute.
                CEntityResourceData oEntityData = new CEntityResourceData(Convert.ToInt32(oRow["IDLGENTITYDATA"]), Convert.ToInt32(oRow["IDSURROGATEKEY"]), oRow["RESVALUE"].ToString(), language, entityMetadata);

				// Puts the entity data object into the collection
                allResources.Add(oEntityData);
            }

            return allResources;
		}
						
		/// <summary>
		/// Creates an entity data
		/// </summary>
		/// <param name="iIdLanguage">Culture's identifier</param>
		/// <param name="iIdEntityMetadata">Entity metadata identifier</param>
		/// <param name="sSurrogateKey">Entity surrogate key</param>
		/// <param name="sResValue">Resource value</param>
		public void CreateEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey, string sResValue)
		{
			this.languageManagerDA.CreateEntityData(iIdLanguage, iIdEntityMetadata, sSurrogateKey, sResValue);
		}
		
		/// <summary>
		/// Updates an entity data
		/// </summary>
		/// <param name="iIdLanguage">Language instance's identifier</param>
		/// <param name="iIdEntityMetadata">Entity metadata's identifier</param>
		/// <param name="sSurrogateKey">Entity surrogate key</param>
		/// <param name="sResValue">Resource value</param>
		public void UpdateEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey, string sResValue)
		{
			this.languageManagerDA.UpdateEntityData(iIdLanguage, iIdEntityMetadata, sSurrogateKey, sResValue);
		}
		
		/// <summary>
		/// Deletes an entity data
		/// </summary>
		/// <param name="iIdLanguage">Language identifier</param>
		/// <param name="iIdEntityMetadata">Entity metadata identifier</param>
		/// <param name="sSurrogateKey">Entity surrogate key</param>
		public void DeleteEntityData(int iIdLanguage, int iIdEntityMetadata, string sSurrogateKey)
		{
			this.languageManagerDA.DeleteEntityData(iIdLanguage, iIdEntityMetadata, sSurrogateKey);
		}

		/// <summary>
		/// Returns the identifier of an attribute from param entity
		/// </summary>
		/// <param name="sEntSurrogateKey">Param surrogateKey</param>
		/// <param name="sAttrib">Param name</param>
		public int GetIdAttribEntParam(string sEntSurrogateKey, string sAttrib)
		{
			return this.languageManagerDA.GetIdAttribEntParam(sEntSurrogateKey, sAttrib);
		}
		#endregion
		#endregion
	}
}

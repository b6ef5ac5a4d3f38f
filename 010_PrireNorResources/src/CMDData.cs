using System;
using System.Data;

namespace PrireNor.Resources {
	/// <summary>
	/// Container for metadata localization instances
	/// </summary>
	public class CMDData
	{
		#region Attribute Definitions
		/// <summary>
		/// Key of the localized metadata row; unlike the entity containers every field here is
		/// settable.
		/// </summary>
		private int m_idMDData;
		private CMDMetaData m_MetaData;
		private int m_idSurrogateKey;
		private string m_sResValue;
		private CLanguage m_Language;
		#endregion

		#region Constructors

		/// <summary>
		/// Initialize CMDData
		/// </summary>
		/// <param name="iIdMDData">Metadata identifier</param>
		/// <param name="iIdSurrogateKey">Surrogate key</param>
		/// <param name="sResValue">Translation</param>
		/// <param name="mdMetaData">MDMetaData localization instance</param>
		/// <param name="lgLanguage">Language localization instance</param>
		public CMDData(int iIdMDData, CMDMetaData mdMetaData, CLanguage lgLanguage, int iIdSurrogateKey, string sResValue)
		{
			this.m_idMDData = iIdMDData;			
			this.m_idSurrogateKey = iIdSurrogateKey;			
			this.m_sResValue = sResValue;
            m_MetaData = mdMetaData;
			this.m_Language = lgLanguage;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets metadata localization id
		/// </summary>
		public int IdMDData 
		{
			get { return m_idMDData; }
			set { m_idMDData = value; }
		}

		/// <summary>
		/// Gets or sets metadata localizaition instance
		/// </summary>
		public CMDMetaData MetaData
		{
			get { return m_MetaData; }
			set { m_MetaData = value; }
		}
		
		/// <summary>
		/// Gets or sets surrogate id
		/// </summary>
		public int IdSurrogateKey
		{
			get { return m_idSurrogateKey; }
			set { m_idSurrogateKey = value; }
		}
		
		/// <summary>
		/// Gets or sets locale resource value
		/// </summary>
		public string Value
		{
			get { return m_sResValue; }
			set { m_sResValue = value; }
		}
		
		/// <summary>
		/// Gets or sets language instance
		/// </summary>
		public CLanguage Language
		{
			get { return m_Language; }
			set { m_Language = value; }
		}
		#endregion


	}

	/// <summary>
	/// Maps one joined data row into a CMDData or a render-specific subclass.
	/// </summary>
	internal class CMDDataFactory
	{
		/// <summary>
		/// One manager shared by all calls; GetCMDData itself never uses it.
		/// </summary>
		private static CLanguageManager languageManager = new CLanguageManager(); 
		public static CMDData GetCMDData(DataRow drLanguageMDData, CLanguage language)
		{
			CMDData lgMDData =  null;
			int iIdLGMDData = Convert.ToInt32(drLanguageMDData["idLGMDData"]);				
			int iIdSurrogateKey = Convert.ToInt32(drLanguageMDData["IDSURROGATEKEY"]);
			// Metadata is built from columns of the same row, avoiding a query per record.
			CMDMetaData mdMetaData = new CMDMetaData(Convert.ToInt32(drLanguageMDData["IDLGMETADATA"]), drLanguageMDData["FIELDNAME"].ToString(), Convert.ToInt32(drLanguageMDData["IDBIZAGITABLE"]));
			
			// Render GUID columns are tested in order render, group, tab; the first non-null one
			// wins, and a row with none becomes a plain CMDData.
			if(drLanguageMDData["GUIDRENDER"] != DBNull.Value)
			{
				lgMDData = new CRenderMDData(iIdLGMDData, mdMetaData, language, iIdSurrogateKey, drLanguageMDData["RESVALUE"].ToString(), RenderResourceTable.BABIZAGITABLE_RENDER, drLanguageMDData["GUIDRENDER"].ToString());	
			}
			else if(drLanguageMDData["GUIDRENDERGROUP"] != DBNull.Value)
			{
				lgMDData = new CRenderMDData(iIdLGMDData, mdMetaData, language, iIdSurrogateKey, drLanguageMDData["RESVALUE"].ToString(), RenderResourceTable.BABIZAGITABLE_RENDERGROUP, drLanguageMDData["GUIDRENDERGROUP"].ToString());	
			}
			else if(drLanguageMDData["GUIDRENDERTAB"] != DBNull.Value)
			{
				lgMDData = new CRenderMDData(iIdLGMDData, mdMetaData, language, iIdSurrogateKey, drLanguageMDData["RESVALUE"].ToString(), RenderResourceTable.BABIZAGITABLE_RENDERTAB, drLanguageMDData["GUIDRENDERTAB"].ToString());	
			}
			else
			{
				lgMDData = new CMDData(iIdLGMDData, mdMetaData, language, iIdSurrogateKey, drLanguageMDData["RESVALUE"].ToString());
			}
			return lgMDData;
		}
	}
}

using System;
using System.Globalization;

namespace PrireNor.Resources {
	/// <summary>
	/// Container for language instances
	/// </summary>
	public class CLanguage
	{
		#region Attributes Definitions
		/// <summary>
		/// -1 marks a language not yet loaded from or saved to storage; the loaded constructor
		/// overwrites it.
		/// </summary>
		private int m_idLanguage = -1; 
		private string m_sCultureName;
		private string m_sCountry;
		private string m_sLanguage;
		private CultureInfo m_culture;
		private bool m_Enabled;
		#endregion
		#region Constructors

		/// <summary>
		/// Creates a new language instance
		/// </summary>
		public CLanguage()
		{
			this.m_sCultureName = string.Empty; 
			this.m_sCountry = string.Empty;
			this.m_sLanguage = string.Empty;
			// The default constructor fills the culture eagerly, so the lazy branch in Culture
			// only runs for instances made with the full constructor, after CultureName is set,
			// or after Culture is set to null.
			this.m_culture = CultureInfo.CreateSpecificCulture(string.Empty);
		}

		/// <summary>
		/// Creates a new language instance
		/// </summary>
		/// <param name="idLanguage">Language identifier</param>
		/// <param name="sCultureName">Language culture name</param>
		/// <param name="sCountry">Country name</param>
		/// <param name="sLanguage">Language name</param>
		/// <param name="enabled">Indicates if language is enabled</param>
		public CLanguage(int idLanguage, string sCultureName, string sCountry, string sLanguage, bool enabled)
		{
			this.m_idLanguage = idLanguage;
			this.m_sCultureName = sCultureName;
			this.m_sCountry = sCountry;
			this.m_sLanguage = sLanguage;
			this.m_Enabled = enabled;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets language id
		/// </summary>
		public int IdLanguage 
		{
			get { return m_idLanguage; }
			set { this.m_idLanguage = value; }
		}

		/// <summary>
		/// Gets or sets culture name
		/// </summary>
		public string CultureName 
		{
			get { return m_sCultureName; }
			set { this.m_sCultureName = value; this.m_culture = null; }
		}

		/// <summary>
		/// Gets or sets country name
		/// </summary>
		public string Country
		{
			get { return m_sCountry; }
			set { this.m_sCountry = value; }
		}

		/// <summary>
		/// Gets or sets culture info
		/// </summary>
		public CultureInfo Culture
		{
			get 
			{
				// Resolved lazily once and then reused; setting Culture to null forces a new
				// resolution on the next read.
				if (m_culture == null)
				{
					try
					{
						// CreateSpecificCulture maps a neutral name to a specific culture, so the
						// neutral case is undone below.
						m_culture = CultureInfo.CreateSpecificCulture(m_sCultureName);
						if (m_sCountry == null || m_sCountry.Length == 0){
							// A name under four characters, such as "en", is taken as a neutral
							// culture when no country is stored, so the parent of the specific
							// culture is used instead.
							if (m_sCultureName.Length < 4){ //when is just culture, not specific culture
								m_culture = m_culture.Parent; 
							}
						}
					}
					catch (Exception){}
				}
				
				return this.m_culture;
			}
			set{this.m_culture = value;}
		}

		/// <summary>
		/// Gets or sets if the language is enabled
		/// </summary>
		public bool Enabled
		{
			get { return m_Enabled; }
			set { this.m_Enabled = value; }
		}
		#endregion
		
	}
}

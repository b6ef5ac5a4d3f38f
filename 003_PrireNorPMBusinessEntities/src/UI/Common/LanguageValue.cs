/*
 * Pairs a language identifier with its display name, as a plain holder whose setters store values
 * without checks.
 */
namespace PrireNor.PM.BusinessEntities.UI.Common
{
	public class LanguageValue
	{
		private string _languageID;
		private string _languageName;

		public LanguageValue()
		{

		}
		
		public LanguageValue(string LanguageID, string LanguageName) 
		{
			// The this. qualifier is required because the parameters have the same names as the
			// properties.
			this.LanguageID = LanguageID;
			this.LanguageName = LanguageName;
		}

		public string LanguageID
		{
			get
			{
				return _languageID;
			}
			set
			{
				_languageID = value;
			}
		}

		public string LanguageName
		{
			get
			{
				return _languageName;
			}
			set
			{
				_languageName = value;
			}
		}

	}
}

/*
 * Formats DateTime values as short or long date strings, optionally followed by a space and a
 * time. Patterns come from settings and fall back to resource strings when a setting is null or
 * empty. Both formats use one culture, which is chosen once and then cached in a static field.
 */
using System;
using System.Globalization;
using Prirenor.UtilCommon;
using Prirenor.Settings;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Descripción breve de CDateFormatter.
	/// </summary>
	public class CDateFormatter
	{
		private static CultureInfo currentUICulture;

		/// <summary>
		/// Resolved on first access and cached for the life of the process. The order is the
		/// GlobalCulture setting, then the first browser language of the current request, then
		/// "en-US". With the setting empty, the first request's language therefore applies to every
		/// later caller. CreateSpecificCulture turns a neutral name such as "fr" into a specific
		/// culture.
		/// </summary>
		public static CultureInfo CurrentUICulture
		{
			get 
			{ 
				if (currentUICulture == null)
				{
					// Set default culture
					string culture = CSettingsFactory.Settings["GlobalCulture"];

					if (UtilCommons.IsEmpty(culture))
					{
						if(System.Web.HttpContext.Current == null
							|| System.Web.HttpContext.Current.Request.UserLanguages == null
							|| System.Web.HttpContext.Current.Request.UserLanguages.Length == 0) {
							culture = "en-US" ; // es-CO is not supported by .Net
						}
						else {
							culture = System.Web.HttpContext.Current.Request.UserLanguages[0];
						}
					}
					currentUICulture = CultureInfo.CreateSpecificCulture(culture); // To handle the default format pattern
				}
				return currentUICulture; 
			}
		}

		public static string ToShortDateString(DateTime dtDate)
		{	
			return ToShortDateString(dtDate, false);
		}

		/// <summary>
		/// The date pattern comes from GlobalCultureShortDatePattern or the ShortDateFormat
		/// resource. With bTime, the time pattern comes from GlobalCultureShortTimePattern or
		/// ShortTimeFormat, giving "&lt;date&gt; &lt;time&gt;".
		/// </summary>
		public static string ToShortDateString(DateTime dtDate, bool bTime)
		{
			string strFrmtT = string.Empty;
			string strFrmt = CSettingsFactory.Settings["GlobalCultureShortDatePattern"];
			if (bTime)
				strFrmtT = CSettingsFactory.Settings["GlobalCultureShortTimePattern"];

			if (strFrmt == null || strFrmt == string.Empty)
				strFrmt = CResourceManager.RM.GetString("ShortDateFormat");

			if (bTime)
			{
				if (strFrmtT == null || strFrmtT == string.Empty)	
					strFrmtT = CResourceManager.RM.GetString("ShortTimeFormat");
			}
			return dtDate.ToString(strFrmt, CurrentUICulture)
				+ (bTime ? " " + dtDate.ToString(strFrmtT, CurrentUICulture) : string.Empty) ;		
		}				

		public static string ToLongDateString(DateTime dtDate)
		{	
			return ToLongDateString(dtDate, false);
		}

		/// <summary>
		/// Same scheme with the setting keys GlobalCulture_LongDatePattern and LongTimeFormat,
		/// falling back to the LongDateFormat and LongTimeFormat resources.
		/// </summary>
		public static string ToLongDateString(DateTime dtDate, bool bTime)
		{	
			string strFrmtT = "";
			string strFrmt = CSettingsFactory.Settings["GlobalCulture_LongDatePattern"];
			if (bTime)
				strFrmtT = CSettingsFactory.Settings["LongTimeFormat"];

			if (strFrmt == null || strFrmt== "")
				strFrmt = CResourceManager.RM.GetString("LongDateFormat");

			if (bTime)
			{
				if (strFrmtT == null || strFrmtT== "")
					strFrmtT = CResourceManager.RM.GetString("LongTimeFormat");
			}

			return dtDate.ToString(strFrmt, CurrentUICulture) + (bTime ? " " + dtDate.ToString(strFrmtT, CurrentUICulture) : "");		
		}

	}
}

/*
 * Base user control that resolves a UI culture once per instance and applies it to the current
 * thread during initialization. The culture comes from the GlobalCulture setting, then the
 * browser's first preferred language, then en-US. The result is cached in a protected field.
 */
using System;
using System.Globalization;
using System.Threading;
using Prirenor.Settings;
using PrireNor.UI;

namespace PrireNor.UI.WFBase
{
	/// <summary>
	/// usercontrol's base class
	/// </summary>
	public class BaseUserControl : System.Web.UI.UserControl
	{
		protected System.Globalization.CultureInfo currentUICulture;
        public System.Globalization.CultureInfo CurrentUICulture
        {
            get
            {
                // Resolved lazily on first read and cached. A subclass that fills the field
                // beforehand skips the lookup.
                if (currentUICulture == null)
                {
                    string languagecode = CSettingsFactory.Settings["GlobalCulture"];
                    if (languagecode == null || languagecode.Length == 0)
                    {
                        try
                        {
							// UserLanguages may be null or empty when the browser sends no
							// languages, and either case throws here and falls back to en-US.
							languagecode = Request.UserLanguages[0];
                        }
                        catch
                        {
                            languagecode = "en-US";
                        }
                    }
                    try
                    {
                        // Turns a neutral code into a specific culture, so "fr" gives fr-FR. An
                        // unknown code throws and yields en-US.
                        currentUICulture = CultureInfo.CreateSpecificCulture(languagecode);
                    }
                    catch
                    {
                        currentUICulture = CultureInfo.CreateSpecificCulture("en-US");
                    }
                }
                return currentUICulture;
            }
        }

        /// <summary>
        /// On init implementation
        /// </summary>
        /// <param name="e">e page arguments</param>
        protected override void OnInit(EventArgs e)
        {
            //Set the culture for the current user
            Thread.CurrentThread.CurrentUICulture = CurrentUICulture;
        }

		public BaseUserControl()
		{
		}
	}
}

/*
 * Gives derived preference classes access to the application's generated Settings.Default, fetched
 * on first use. Save retries persisting it up to ten times, waiting 10 ms after each IOException
 * and retrying at once after other errors.
 */
using System;
using System.IO;
using PrireNor.PM.Persistence.Properties;


namespace PrireNor.PM.Persistence.Preferences
{
	public class PreferencesData
	{

        private Settings settings;

		/// <summary>
		/// Protected constructor for derived classes
		/// </summary>
		protected PreferencesData ()
		{
		}

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        protected Settings Settings
        {
            get
            {
                // Settings.Default is looked up here on first access, not in the constructor, and
                // then kept in the field.
                if(settings == null)
                {
                   settings = Settings.Default;
                }
                return settings;
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            bool success = false;
            int tries = 0;

            do
            {
                try
                {
                    Settings.Save();
                    success = true;
                    // Raising tries to the limit also ends the loop, alongside success.
                    tries = 10;
                }
                catch (IOException)
                {
                    // The 10 ms pause gives an IOException time to clear before the next attempt.
                    System.Threading.Thread.Sleep(10);
                    tries++;
                }
                catch (Exception)
                {
                    // Other exceptions are retried at once; after ten failures Save returns
                    // without throwing, so the caller cannot tell that nothing was saved.
                    tries++;
                }
            }
            while (!success && tries < 10);
        }

    }
}

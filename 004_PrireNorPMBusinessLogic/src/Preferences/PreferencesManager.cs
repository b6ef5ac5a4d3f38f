/*
 * Creates one application preferences object and one user preferences object at construction. It
 * returns those same instances from read-only properties on every call, so all callers share one
 * copy of each.
 */
namespace PrireNor.PM.BusinessLogic.Preferences
{
    /// <summary>
    /// Manages the access to application and user preferences.
    /// </summary>
    public sealed class PreferencesManager
    {
        #region Private variables
        private ApplicationPreferencesData appPrefs;
        private UserPreferencesData userPrefs;
        #endregion

        #region Constructor
        public PreferencesManager()
        {
            appPrefs = new ApplicationPreferencesData();
            userPrefs = new UserPreferencesData();

        }
        #endregion

        #region Public properties

        public ApplicationPreferencesData AppPrefs
        {
            get { return appPrefs; }
        }

        public UserPreferencesData UserPrefs
        {
            get { return userPrefs; }
        }

        #endregion

    }
}

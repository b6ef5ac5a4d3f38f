using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using PrireNor.PM.Persistence.Preferences;

namespace PrireNor.PM.BusinessLogic.Preferences
{
    /// <summary>
    /// Wraps the persisted application settings; every setter below writes its value and calls
    /// Save() at once, so each assignment is a separate save.
    /// </summary>
    public class ApplicationPreferencesData : PreferencesData
    {
        /// <summary>
        /// Both fields are rebuilt on every SkipUpdate get or set, so they only hold whatever
        /// configuration was opened last.
        /// </summary>
        private static ExeConfigurationFileMap _fileMap;
        private static Configuration _config;
        private const string MODELER_CONFIG_FILE = "PrireNorProcessModeler.exe.config";
        private const string SKIP_UPDATE_KEY = "SkipUpdate";

        /// <summary>
        /// Gets or sets the Prirenor modeler uid instance.
        /// </summary>
        /// <value>The Prirenor modeler uid instance.</value>
        public string PrireNorModelerInstanceUID
        {
            get { return Settings.PrireNorModelerInstanceUID; }
            set
            {
                Settings.PrireNorModelerInstanceUID = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the current version.
        /// </summary>
        /// <value>The current version.</value>
        public string CurrentVersion
        {
            get { return Settings.CurrentVersion; }
            set
            {
                Settings.CurrentVersion = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the default visio stencil.
        /// </summary>
        /// <value>The default visio stencil.</value>
        public string DefaultVisioStencil
        {
            get { return Settings.DefaultVisioStencil; }
            set
            {
                Settings.DefaultVisioStencil = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the docking layout.
        /// </summary>
        /// <value>The docking layout.</value>
        public string DockingLayout
        {
            get { return Settings.DockingLayout; }
            set
            {
                Settings.DockingLayout = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is registered.
        /// </summary>
        /// <value><c>true</c> if this instance is registered; otherwise, <c>false</c>.</value>
        public bool IsRegistered
        {
            get { return Settings.IsRegistered; }
            set
            {
                Settings.IsRegistered = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ApplicationPreferencesData"/> is maximized.
        /// </summary>
        /// <value><c>true</c> if maximized; otherwise, <c>false</c>.</value>
        public bool Maximized
        {
            get { return Settings.Maximized; }
            set
            {
                Settings.Maximized = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets if a new version was found on server.
        /// </summary>
        /// <value>Indicates if a new version exists.</value>
        public bool NewVersionFound
        {
            get { return Settings.NewVersionFound; }
            set
            {
                Settings.NewVersionFound = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the QAT layout.
        /// </summary>
        /// <value>The QAT layout.</value>
        public string QATLayout
        {
            get { return Settings.QATLayout; }
            set
            {
                Settings.QATLayout = value;
                Save();
            }
        }

        /// <summary>
        /// Gets the recent projects.
        /// </summary>
        /// <value>The recent projects.</value>
        public List<string> RecentProjects
        {
            // Returns a fresh copy each time, so adding to or removing from the result never
            // changes the stored list; use AddRecentProject or RemoveRecentProject for that.
            get
            {
                var tmp = new List<string>();
                // With no stored list this gives an empty list rather than null.
                if (Settings.RecentProjects != null)
                {
                    foreach (var project in Settings.RecentProjects)
                    {
                        tmp.Add(project);
                    }
                }

                return tmp;
            }
        }

        /// <summary>
        /// Gets or sets the register reminder date.
        /// </summary>
        /// <value>The register reminder date.</value>
        public string RegisterReminderDate
        {
            get { return Settings.RegisterReminderDate; }
            set
            {
                Settings.RegisterReminderDate = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the name of the share point doc library.
        /// </summary>
        /// <value>The name of the share point doc library.</value>
        public string SharePointDocLibrary
        {
            get { return Settings.SharePointDocLibrary; }
            set
            {
                Settings.SharePointDocLibrary = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the share point server.
        /// </summary>
        /// <value>The share point server.</value>
        public string SharePointServer
        {
            get { return Settings.SharePointServer; }
            set
            {
                Settings.SharePointServer = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the share point user.
        /// </summary>
        /// <value>The share point user.</value>
        public string SharePointUser
        {
            get { return Settings.SharePointUser; }
            set
            {
                Settings.SharePointUser = value;
                Save();
            }
        }
        /// <summary>
        /// Gets or sets the SkipUpdate option.
        /// </summary>
        public bool SkipUpdate
        {
            get
            {
                _fileMap = new ExeConfigurationFileMap();
                // The path is built from the folder of the executing assembly, so the config file
                // has to sit beside that assembly.
                _fileMap.ExeConfigFilename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + MODELER_CONFIG_FILE;
                _config = ConfigurationManager.OpenMappedExeConfiguration(_fileMap, ConfigurationUserLevel.None);

                // TryParse sets result to false when it fails, so an unparsable value reads as
                // false even though result starts as true.
                bool result = true;
                // If the SkipUpdate key is missing from appSettings, the indexer gives null and
                // reading Value throws.
                bool.TryParse(_config.AppSettings.Settings[SKIP_UPDATE_KEY].Value, out result);
                return result;
            }
            set
            {
                _fileMap = new ExeConfigurationFileMap();
                _fileMap.ExeConfigFilename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + MODELER_CONFIG_FILE;
                _config = ConfigurationManager.OpenMappedExeConfiguration(_fileMap, ConfigurationUserLevel.None);

                // The key has to exist already; this only changes an existing entry and does not
                // add one.
                _config.AppSettings.Settings[SKIP_UPDATE_KEY].Value = value.ToString();

                // Only the modified entries are written, so the other sections and section groups
                // in the file are kept as they are.
                _config.Save(ConfigurationSaveMode.Modified);
            }
        }
        /// <summary>
        /// Gets or sets the skip update setting stored in the user settings.
        /// </summary>
        public bool Update
        {
            get { return Settings.SkipUpdate; }
            set
            {
                Settings.SkipUpdate = value;
                Save();
            }
        }
        /// <summary>
        /// Gets or sets the user email.
        /// </summary>
        /// <value>The user email.</value>
        public string UserEmail
        {
            get { return Settings.UserEmail; }
            set
            {
                Settings.UserEmail = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the warn before change type.
        /// </summary>
        /// <value>The warn before change type.</value>
        public bool WarnBeforeChangeElementType
        {
            get { return Settings.WarnBeforeChangeElementType; }
            set
            {
                Settings.WarnBeforeChangeElementType = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the show shadow property.
        /// </summary>
        /// <value>The show shadow property.</value>
        public bool ShowShadowForElements
        {
            get { return Settings.ShowShadowsForElements; }
            set
            {
                Settings.ShowShadowsForElements = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the show gradient property.
        /// </summary>
        /// <value>The show gradient property.</value>
        public bool ShowGradientForElements
        {
            get { return Settings.ShowGradientForElements; }
            set
            {
                Settings.ShowGradientForElements = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the spell checking property.
        /// </summary>
        /// <value>The spell checking.</value>
        public bool ShowSpellingMistakes
        {
            get { return Settings.ShowSpellingMistakes; }
            set
            {
                Settings.ShowSpellingMistakes = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the WIKI server.
        /// </summary>
        /// <value>The WIKI server.</value>
        public string WikiServer
        {
            get { return Settings.WikiServer; }
            set
            {
                Settings.WikiServer = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the WIKI user.
        /// </summary>
        /// <value>The WIKI user.</value>
        public string WikiUser
        {
            get { return Settings.WikiUser; }
            set
            {
                Settings.WikiUser = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the location of the main window.
        /// </summary>
        /// <value>The location of the main window.</value>
        public Point WindowLocation
        {
            get { return Settings.WindowLocation; }
            set
            {
                Settings.WindowLocation = value;
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the size of the main window.
        /// </summary>
        /// <value>The size of the window.</value>
        public Size WindowSize
        {
            get { return Settings.WindowSize; }
            set
            {
                Settings.WindowSize = value;
                Save();
            }
        }

        public string DictionaryLanguage
        {
            get { return Settings.DictionaryLanguage; }
            set
            {
                Settings.DictionaryLanguage = value;
                Save();
            }
        }

        public bool IgnoreFormat
        {
            get { return Settings.IgnoreFormat; }
            set
            {
                Settings.IgnoreFormat = value;
                Save();
            }
        }

        #region Public methods
        /// <summary>
        /// Adds the recent project.
        /// </summary>
        /// <param name="project">The project.</param>
        public void AddRecentProject(string project)
        {
            // Creates the collection on first use so the Contains, Remove and Insert calls below
            // never run against null.
            if (null == Settings.RecentProjects)
            {
                Settings.RecentProjects = new System.Collections.Specialized.StringCollection();
            }

            // Null or empty paths are ignored, and nothing is saved in that case.
            if (!string.IsNullOrEmpty(project))
            {
                // Removing an existing entry first moves it to the front instead of leaving a
                // duplicate.
                if (Settings.RecentProjects.Contains(project))
                {
                    Settings.RecentProjects.Remove(project);
                }

                // The trim happens before the insert and removes only one entry, so the list can
                // reach 52 entries: with 51 stored, one is dropped and then one is added.
                if (Settings.RecentProjects.Count > 50)
                {
                    Settings.RecentProjects.RemoveAt(Settings.RecentProjects.Count - 1);
                }

                // The most recent project always goes to index 0.
                Settings.RecentProjects.Insert(0, project);
                Save();
            }
        }

        /// <summary>
        /// Removes the recent project.
        /// </summary>
        /// <param name="project">The project.</param>
        public void RemoveRecentProject(string project)
        {
            if (null == Settings.RecentProjects)
            {
                Settings.RecentProjects = new System.Collections.Specialized.StringCollection();
            }

            // Removing a project that is not in the list changes nothing, but Save still runs.
            Settings.RecentProjects.Remove(project);
            Save();
        }
        #endregion
    }
}

/*
 * Two preference classes wrap persisted settings, and a single manager holds one instance of each.
 * Almost every property setter writes its value to Settings and then calls the base Save, so a
 * change is stored as soon as it is assigned. SkipUpdate is the exception: it reads and writes an
 * appSettings key in a config file next to the running assembly instead. The user preferences also
 * push the user mode and visual style to a palette and a style manager, but only if the caller has
 * assigned them before reading or setting UserMode and VisualStyle. StyleColor is the one
 * persisted property whose setter does not call Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Configuration;


using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Persistence.Preferences;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Persistence;
using PrireNor.PM.BusinessEntities.UI.Common;
using EVisualStyle = PrireNor.PM.BusinessEntities.UI.Common.EVisualStyle;

namespace PrireNor.PM.UI.Preferences
{
    /// <summary>
    /// Both preference objects are created in the constructor and exposed through read-only
    /// properties, so every caller of one manager shares the same two instances for its whole life.
    /// </summary>
    public sealed class PreferencesManager
    {
        #region constructor
        private ApplicationPreferencesData appPrefs;
        private UserPreferencesData userPrefs;
        public PreferencesManager()
        {
            appPrefs = new ApplicationPreferencesData();
            userPrefs = new UserPreferencesData();
        }
        #endregion


        public ApplicationPreferencesData AppPrefs
        {
            get
            {
                return this.appPrefs;
            }
        }

        public UserPreferencesData UserPrefs
        {
            get
            {
                return this.userPrefs;
            }
        }
    }

    public class ApplicationPreferencesData : PreferencesData
    {
        #region Constants
        
        /// <summary>
        /// The file name is combined with the directory of the executing assembly, so SkipUpdate
        /// reads and writes the config file beside that assembly and not the calling process's own
        /// configuration.
        /// </summary>
        private const string MODELER_CONFIG_FILE = "PrireNorProcessModeler.exe.config";
        private const string SKIP_UPDATE_KEY = "SkipUpdate";

        /// <summary>
        /// These static fields are shared by all instances and are replaced on every SkipUpdate get
        /// or set, so no opened configuration is reused between calls.
        /// </summary>
        private static ExeConfigurationFileMap _fileMap;
        private static Configuration _config;

        #endregion

        #region Properties

        public string PrireNorModelerInstanceUID
        {
            get { return Settings.PrireNorModelerInstanceUID; }
            set { Settings.PrireNorModelerInstanceUID = value; base.Save(); }
        }
        
        public string CurrentVersion
        {
            get { return Settings.CurrentVersion; }
            set { Settings.CurrentVersion = value; base.Save(); }
        }

        public string DefaultVisioStencil
        {
            get { return Settings.DefaultVisioStencil; }
            set { Settings.DefaultVisioStencil = value; base.Save(); }
        }

        public string DockingLayout
        {
            get { return Settings.DockingLayout; }
            set { Settings.DockingLayout = value; base.Save(); }
        }
        
        public bool IsRegistered
        {
            get { return Settings.IsRegistered; }
            set { Settings.IsRegistered = value; base.Save(); }
        }

        public bool Maximized
        {
            get { return Settings.Maximized; }
            set { Settings.Maximized = value; base.Save(); }
        }

        public bool NewVersionFound
        {
            get { return Settings.NewVersionFound; }
            set { Settings.NewVersionFound = value; base.Save(); }
        }

        public string QATLayout
        {
            get { return Settings.QATLayout; }
            set { Settings.QATLayout = value; base.Save(); }
        }

        /// <summary>
        /// The getter builds a new list on each call, so adding to or removing from the returned
        /// list leaves the stored settings unchanged. Use AddRecentProject and RemoveRecentProject
        /// to change them. When no collection is stored yet, the result is an empty list, not null.
        /// </summary>
        public List<string> RecentProjects
        {
            get 
            {
                List<string> recentProjects = new List<string>();
                if (Settings.RecentProjects != null)
                {
                    foreach(string recentProject in Settings.RecentProjects)
                    {
                        recentProjects.Add(recentProject);
                    }
                } 
                return recentProjects; 
            }
        }

        public string RegisterReminderDate
        {
            get { return Settings.RegisterReminderDate; }
            set { Settings.RegisterReminderDate = value; base.Save(); }
        }

        public string SharePointDocLibrary
        {
            get { return Settings.SharePointDocLibrary; }
            set { Settings.SharePointDocLibrary = value; base.Save(); }
        }

        public string SharePointServer
        {
            get { return Settings.SharePointServer; }
            set { Settings.SharePointServer = value; base.Save(); }
        }

        public string SharePointUser
        {
            get { return Settings.SharePointUser; }
            set { Settings.SharePointUser = value; base.Save(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [skip update].
        /// </summary>
        /// <value><c>true</c> if [skip update]; otherwise, <c>false</c>.</value>
        public bool SkipUpdate
        {
            get
            {
                //Checks on config file
                _fileMap = new ExeConfigurationFileMap();
                _fileMap.ExeConfigFilename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + MODELER_CONFIG_FILE;
                // ConfigurationUserLevel.None opens the file mapped above as the machine-level exe
                // configuration, with no per-user layer merged over it.
                _config = ConfigurationManager.OpenMappedExeConfiguration(_fileMap, ConfigurationUserLevel.None);

                // bool.TryParse sets its out argument to false when parsing fails, so this initial
                // true never survives. For example, "True" gives true, while "yes" or an empty
                // value gives false. The key must be present in the file, because the indexer
                // returns null for an absent key and reading Value would then throw.
                bool _skipUpdate = true;
                bool.TryParse(_config.AppSettings.Settings[SKIP_UPDATE_KEY].Value, out _skipUpdate);

                return _skipUpdate;
            }

            set
            {
                //Saves skipUpdate value in disk
                _fileMap = new ExeConfigurationFileMap();
                _fileMap.ExeConfigFilename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + MODELER_CONFIG_FILE;
                _config = ConfigurationManager.OpenMappedExeConfiguration(_fileMap, ConfigurationUserLevel.None);

                // bool.ToString writes "True" or "False", which the getter's TryParse reads back
                // unchanged. As in the getter, the key must already exist in the file for this
                // assignment to succeed.
                _config.AppSettings.Settings[SKIP_UPDATE_KEY].Value = value.ToString();
                // Modified mode writes back only the changed key and leaves the rest of the file
                // as it is.
                _config.Save(ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>
        /// Despite its name, this property is backed by the SkipUpdate entry in Settings, which is
        /// stored apart from the config-file key that the SkipUpdate property uses.
        /// </summary>
        public bool Update
        {
            get { return Settings.SkipUpdate; }
            set { Settings.SkipUpdate = value; base.Save(); }
        }

        public string UserEmail
        {
            get { return Settings.UserEmail; }
            set { Settings.UserEmail = value; base.Save(); }
        }

        public bool WarnBeforeChangeElementType
        {
            get { return Settings.WarnBeforeChangeElementType; }
            set { Settings.WarnBeforeChangeElementType = value; base.Save(); }
        }

        public string WikiServer
        {
            get { return Settings.WikiServer; }
            set { Settings.WikiServer = value; base.Save(); }
        }

        public string WikiUser
        {
            get { return Settings.WikiUser; }
            set { Settings.WikiUser = value; base.Save(); }
        }

        public Point WindowLocation
        {
            get { return Settings.WindowLocation; }
            set { Settings.WindowLocation = value; base.Save(); }
        }

        public Size WindowSize
        {
            get { return Settings.WindowSize; }
            set { Settings.WindowSize = value; base.Save(); }
        }        
        
        public string SelectedDictionaryLanguage
        {
            // This property is backed by the DictionaryLanguage setting.
            get { return Settings.DictionaryLanguage; }
            set { Settings.DictionaryLanguage = value; base.Save(); }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// The project moves to the front of the list: [A, B, C] plus B gives [B, A, C]. A null or
        /// empty project saves nothing, although a missing collection is still created in memory.
        /// The last entry is dropped only when the count is above 50 before insertion. A list of 50
        /// therefore grows to 51, and a list of 51 drops one and returns to 51, so the list never
        /// holds more than 51 entries.
        /// </summary>
        public void AddRecentProject(string project)
        {
            if (Settings.RecentProjects == null)
            {
                Settings.RecentProjects = new System.Collections.Specialized.StringCollection();
            }

            if (!String.IsNullOrEmpty(project))
            {
                // Removing an existing copy first keeps each path in the list once and lets the
                // insert at index 0 act as a move to the front.
                if (Settings.RecentProjects.Contains(project))
                {
                    Settings.RecentProjects.Remove(project);
                }

                if (Settings.RecentProjects.Count > 50)
                {
                    Settings.RecentProjects.RemoveAt(Settings.RecentProjects.Count - 1);
                }

                Settings.RecentProjects.Insert(0, project);
                base.Save();
            }            
        }

        /// <summary>
        /// StringCollection.Remove does nothing when the value is absent, so Save still runs even
        /// if nothing changed.
        /// </summary>
        public void RemoveRecentProject(string project)
        {
            if (Settings.RecentProjects == null)
            {
                Settings.RecentProjects = new System.Collections.Specialized.StringCollection();
            }

            Settings.RecentProjects.Remove(project);
            base.Save();
        }

        #endregion        
    }

    /// <summary>
    /// The palette and style manager are in-memory references that are not persisted. UserMode and
    /// VisualStyle apply their values to these only when they are non-null.
    /// </summary>
    public class UserPreferencesData : PreferencesData
    {   
        #region fields
        private BpmnStencil palette = null;
        private DevComponents.DotNetBar.StyleManager styleManager = null;
        #endregion

        #region properties
        public BpmnStencil Palette
        {
            get
            {
                return this.palette;
            }

            set
            {
                this.palette = value;
            }
        }
        /// <summary>
        /// Gets or sets the style manager.
        /// </summary>
        /// <value>The style manager.</value>
        public DevComponents.DotNetBar.StyleManager StyleManager
        {
            get
            {
                return this.styleManager;
            }

            set
            {
                this.styleManager = value;
            }
        }
        /// <summary>
        /// Determines if the modeler should align the elements to the grid.
        /// </summary>
        public bool AlignGrid
        {
            get { return Settings.AlignGrid; }
            set { Settings.AlignGrid = value; base.Save(); }
        }

        /// <summary>
        /// Gets or sets the black and white.
        /// </summary>
        /// <value>The black and white.</value>
        public bool BlackAndWhite
        {
            get { return Settings.BlackAndWhite; }
            set { Settings.BlackAndWhite = value; base.Save(); }
        }

        /// <summary>
        /// This flag is kept only in memory. The Culture setter treats it as a one-shot switch: it
        /// suppresses one language-change message and then clears itself.
        /// </summary>
        private bool _hideLanguageChangeMessage;
        public bool HideLanguageChangeMessage
        {
            get { return _hideLanguageChangeMessage; }
            set { _hideLanguageChangeMessage = value; }
        }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public string Culture
        {
            get 
            {
        		//Get language from user settings
                string language = Settings.Language;

                return language; 
            }
            set 
            {
                // When the flag is set, the message is skipped and the flag is reset, so the next
                // language change shows the message again unless the flag is raised once more.
                if (!HideLanguageChangeMessage)
                {
                    MessageBoxPrireNor.Show(null, PrireNor.PM.Resources.UI.Messages.ChangeLanguageCaption, PrireNor.PM.Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    HideLanguageChangeMessage = false;
                }
                //Saves the new language translations
                Settings.Language = value;

                base.Save();
            }
        }

        /// <summary>
        /// Get or set Documentation Logo Type
        /// </summary>
        public int DocumentationLogoType
        {
            get
            {
                return Settings.DocumentationLogoType;
            }
            set
            {
                Settings.DocumentationLogoType = value;
                base.Save();
            }
        }        

        /// <summary>
        /// Determines if the modeler should show the presentation action icons.
        /// </summary>
        public bool ShowPresentationActions
        {
            // This property is backed by the ShowModeAuto setting.
            get { return Settings.ShowModeAuto; }
            set { Settings.ShowModeAuto = value; base.Save(); }
        }

        /// <summary>
        /// Determines if the modeler should show the grid on the canvas.
        /// </summary>
        public bool ShowGrid
        {
            get { return Settings.ShowGrid; }
            set { Settings.ShowGrid = value; base.Save(); }
        }

        /// <summary>
        /// Determines if the modeler should show the welcome screen on start.
        /// </summary>
        public bool ShowWelcomeScreen
        {
            get { return Settings.ShowWelcomeScreen; }
            set { Settings.ShowWelcomeScreen = value; base.Save(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [smart align].
        /// </summary>
        /// <value><c>true</c> if [smart align]; otherwise, <c>false</c>.</value>
        public bool SmartAlign
        {
            get { return Settings.SmartAlign; }
            set { Settings.SmartAlign = value; base.Save(); }
        }

        /// <summary>
        /// Gets or sets the selected word template.
        /// </summary>
        /// <value>The selected word template.</value>
        public string SelectedWordTemplate
        {
            get { return Settings.SelectedWordTemplate; }
            set { Settings.SelectedWordTemplate = value; base.Save(); }
        }

        /// <summary>
        /// Gets or sets the color of the style.
        /// </summary>
        /// <value>The color of the style.</value>
        public Color StyleColor
        {
            // The color is stored as the decimal form of its ARGB integer. For example, Color.Red
            // has ToArgb of -65536, which is saved as "-65536" and read back through
            // Convert.ToInt32 and Color.FromArgb. A stored "White", or any value that fails to
            // convert, leaves the default Blue because the exception is swallowed.
            get 
            {
                Color color = Color.Blue;

                try
                {
                    if (Settings.StyleColor != "White")
                    {
                        color = Color.FromArgb(Convert.ToInt32(Settings.StyleColor));
                    }
                }
                catch
                {
                }
                return color; 

            }
            set
            {
                // This setter does not call Save, so the string is only written into Settings
                // here.
                Settings.StyleColor = value.ToArgb().ToString();
            }
        }

        public UserMode UserMode
        {
            get
            {
                // Enum.Parse throws if the stored string is not a UserMode name. Every read also
                // reapplies the mode to the palette, so reading this property has that side
                // effect.
                UserMode eMode = (UserMode)Enum.Parse(typeof(UserMode), Settings.UserMode);
                this.applyMode(eMode);
                return eMode;
            }
            set
            {
                this.applyMode(value);
                Settings.UserMode = value.ToString();
                base.Save();
            }
        }

        public EVisualStyle VisualStyle
        {
            get
            {
                // Reading the style also reapplies it to the style manager each time. A stored
                // grayscale value is shown and applied as Blue, but the stored setting itself is
                // left as it is.
                EVisualStyle eStyle = (EVisualStyle)Enum.Parse(typeof(EVisualStyle), Settings.StyleSchema);
                // StyleColor is read here so that the Custom style can tint with the saved color.
                Color color = this.StyleColor;
                if (eStyle == EVisualStyle.eGrayscale)
                    eStyle = EVisualStyle.Blue;
                this.applyStyle(eStyle, color);
                return eStyle;
            }

            set
            {
                // The tint comes from the StyleColor already stored, so a new custom color must be
                // assigned to StyleColor before this setter runs for it to take effect.
                Color color = this.StyleColor;
                if (value == EVisualStyle.eGrayscale)
                    value = EVisualStyle.Blue;
                this.applyStyle(value, color); 
                // The name is stored after the grayscale-to-Blue mapping, so this setter never
                // writes eGrayscale.
                Settings.StyleSchema = value.ToString();
                base.Save();
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Applies the user mode to all the controls involved in the modeler
        /// </summary>
        /// <param name="eMode">User mode to apply.</param>
        private void applyMode(UserMode eMode)
        {
            // Without an assigned palette, the mode is only stored and not applied to any control.
            if (this.Palette != null)
            {
                this.Palette.SetUserMode(eMode);
            }

        }

        /// <summary>
        /// Applies the style to all the controls involved on the Modeler
        /// </summary>
        /// <param name="eStyle">Style to be applied.</param>
        private void applyStyle(EVisualStyle eStyle, Color color)
        {
            // When no style manager is assigned, the method does nothing, and any style not listed
            // in the switch also leaves the manager unchanged.
            if (this.styleManager != null)
            {
                switch (eStyle)
                {
                    case EVisualStyle.Blue:
                    case EVisualStyle.eGrayscale:
                        this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2007Blue;
                        // Color.Empty clears any tint left over from an earlier Custom style, so
                        // the built-in Office 2007 scheme is shown untinted.
                        this.styleManager.ManagerColorTint = Color.Empty;
                        break;
                    case EVisualStyle.Silver:
                        this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2007Silver;
                        this.styleManager.ManagerColorTint = Color.Empty;
                        break;
                    case EVisualStyle.Dark:
                        this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2007Black;
                        this.styleManager.ManagerColorTint = Color.Empty;
                        break;
                    // Custom uses the Silver scheme as its base and tints it with the color passed
                    // in. For VisualStyle, that color is the current StyleColor.
                    case EVisualStyle.Custom:
                        this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2007Silver;
                        this.styleManager.ManagerColorTint = color;
                        break;
                }
            }
        }
        #endregion
    }
}

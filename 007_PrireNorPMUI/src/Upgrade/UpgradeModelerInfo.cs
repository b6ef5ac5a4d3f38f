using System;

using System.Configuration;

// Upgrade mode
using PrireNor.PM.UI.Upgrade;

namespace PrireNor.PM.UI.Upgrade
{
    /// <summary>
    /// Stores the upgrade process modeler information
    /// </summary>
    public class UpgradeModelerInfo
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public UpgradeModelerInfo()
        { }

        #endregion
        #region properties
        /// <summary>
        /// Stores where is the file the version and auto upgrade information
        /// </summary>
        public string ModelerInfoFile
        {
            get
            {
                // When the config key is missing or empty, a fixed default address is used
                // instead.
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["ModelerInfoFile"]))
                {
                    return "http://updates.example/modelerupdate/modelerinfo.xml";
                }
                return ConfigurationManager.AppSettings["ModelerInfoFile"];
            }
        }

        /// <summary>
        /// Gets/Sets the current modeler version also as a string value
        /// </summary>
        public string CurrentVersionString
        {
            get { return currentVersionString; }
            set { currentVersionString = value; }
        }

        /// <summary>
        /// Gets the current modeler version also in a Version object
        /// type
        /// </summary>
        public Version CurrentVersion
        {
            // This throws if the string is empty or is not a valid version; IsNewVersionAvailable
            // guards against empty values but not against malformed ones.
            get { return new Version(currentVersionString); }
        }

        /// <summary>
        /// Gets/Sets the new modeler version also as a string value
        /// </summary>
        public string NewVersionString
        {
            get { return newVersionString; }
            set { newVersionString = value; }
        }

        /// <summary>
        /// Gets the new modeler version also in a Version object
        /// type
        /// </summary>
        public Version NewVersion
        {
            get { return new Version(newVersionString); }
        }

        /// <summary>
        /// Gets if a new version of the modeler is available
        /// </summary>
        public bool IsNewVersionAvailable
        {
            // An empty current or new version counts as no update. Otherwise the versions are
            // compared as numbers, so 1.10 is newer than 1.9.
            get { return string.IsNullOrEmpty(currentVersionString) ? false :
                         string.IsNullOrEmpty(newVersionString) ? false :
                         CurrentVersion < NewVersion ? true : false; } 
        }

        /// <summary>
        /// Gets/Sets the upgrade mode in a String value
        /// </summary>
        public string UpgradeModeString
        {
            get { return upgradeModeString; }
            set { upgradeModeString = value; }
        }

        /// <summary>
        /// Gets the Upgrade Mode in a Enum object
        /// </summary>
        public UpgradeMode UpgradeMode
        {
            get {
                // The comparison is exact and case sensitive. Any other value, including an empty
                // string, falls back to Both.
                if (upgradeModeString == "AutoUpgrade")
                {
                    return UpgradeMode.AutoUpgrade;
                }
                else if (upgradeModeString == "Download")
                {
                    return UpgradeMode.Download;
                }
                else return UpgradeMode.Both;
            }
        }

        /// <summary>
        /// Gets if the auto upgrade is enable
        /// </summary>
        public bool EnableAutoUpgrade
        {
            // Both enables auto upgrade and manual download together, which also makes Both the
            // default when no mode is set.
            get
            { return this.UpgradeMode == UpgradeMode.AutoUpgrade
                || this.UpgradeMode == UpgradeMode.Both ? true : false; }
        }

        /// <summary>
        /// Gets if the manual download is enable
        /// </summary>
        public bool EnableDownload
        {
            get
            { return this.UpgradeMode == UpgradeMode.Download 
                || this.UpgradeMode == UpgradeMode.Both ? true : false; }
        }

        /// <summary>
        /// Gets/Sets the Installer Url to use in the auto upgrade process
        /// </summary>
        public string InstallerUrl
        {
            get { return installerUrl; }
            set { installerUrl = value; }
        }

        /// <summary>
        /// Gets/Sets the AutoUpdater Url to use in the auto upgrade process
        /// </summary>
        public string AutoUpdaterUrl
        {
            get { return autoUpdaterUrl; }
            set { autoUpdaterUrl = value; }
        }

        /// <summary>
        /// Gets/Sets the effective Url to use in the download process
        /// </summary>
        public string EffectiveDownloadPage
        {
            get { return effectiveDownloadPage; }
            set { effectiveDownloadPage = value; }
        }

        #endregion

        #region Fields

        private string currentVersionString = string.Empty;
        private string newVersionString = string.Empty;
        private string upgradeModeString = string.Empty;
        private string installerUrl = string.Empty;
        private string autoUpdaterUrl = string.Empty;
        private string effectiveDownloadPage = string.Empty;

        #endregion
    }
}

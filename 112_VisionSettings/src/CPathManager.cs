/*
 * Works out where the installed product and its working data live. Install comes from a registry
 * key under HKEY_LOCAL_MACHINE. WorkingPath comes from the settings held by CSettingsFactory, then
 * from the registry, then from the system drive root. Home, HomeEdition and the Projects, Settings
 * and Trace folders are built on WorkingPath, and project folders sit below the current or a named
 * project. Many getters create the directory they return, so reading a property can write to the
 * disk. Settings are read again on every call rather than cached, so later settings changes show
 * up in later paths.
 */
using System;
using System.Diagnostics;

namespace Vision.Settings
{
    using System.IO;
    using Microsoft.Win32;
    using Vision.Settings.Project;

    /// <summary>
    /// Reached as one shared instance through PrireNorPaths. The constructor has no access
    /// modifier, so it is private and other code cannot create more instances.
    /// </summary>
    public class CPathManager
    {
        //Production folders
        public enum EAppFolder
        {
            /// <summary>
            /// GetInstallFolder uses these member names as folder names under Install, so renaming
            /// a member changes the folder it looks for.
            /// </summary>
            Studio,
            Scheduler,
            ManagementConsole,
            ProjectModel,
            Tools,
            jboss,
            PrirenorConsoleManagerJEE,
            PrivaToJEE,
            jdk6
        }

        /// <summary>
        /// Member names double as folder names below a project home, through ToString in
        /// GetProjectFolder and HomeTrace. The numeric values are set explicitly.
        /// </summary>
        public enum EProjectFolder : int
        {
            Database = 0,
            WebApplication = 1,
            Trace = 2,
            Scheduler = 3,
            Docs = 4,
            Resources = 5,
            Domains = 6,
            SOA = 7,
            EntityManager = 8,
            ComponentLibrary = 9,
            Temporary = 10,
            Tools = 11,
            SAP = 12,
            EmailIntegration = 13
        }
        //Fields

        public const string m_sProjects = "Projects";
        /// <summary>
        /// Setting key that names the current project. It is also the message of the
        /// ArgumentException thrown for an empty project name.
        /// </summary>
        public const string m_sProject = "Project";

        /// <summary>
        /// Created lazily by PrireNorPaths without a lock. The class keeps no other instance state,
        /// so every path is computed again on each read.
        /// </summary>
        private static CPathManager instance;

        //Constructor
        CPathManager() { }

        //Properties

        public static CPathManager PrireNorPaths
        {
            get
            {
                if (instance == null)
                {
                    instance = new CPathManager();
                }
                return instance;
            }
        }

        private string KeyInstall
        {
            // Gives "SOFTWARE\PrireNor\Prirenor Enterprise\" under HKEY_LOCAL_MACHINE.
            get { return string.Format("SOFTWARE\\PrireNor\\{0} {1}\\", ProductName, ProductEdition); }
        }

        private string ProductName
        {
            get { return "Prirenor"; }
        }

        private string ProductEdition
        {
            get { return "Enterprise"; }
        }

        //Install path
        public string Install
        {
            get
            {
                string install = string.Empty;
                // OpenSubKey returns null when the key is missing, which leads to the fallback
                // below.
                RegistryKey rkInstall = Registry.LocalMachine.OpenSubKey(KeyInstall);
                if (rkInstall != null)
                {
                    var install2 = rkInstall.GetValue("Path");
                    if (install2 != null)
                    {
                        install = rkInstall.GetValue("Path").ToString();
                    }
                }
                // A missing key, a missing Path value and an empty Path value all end here, so
                // Install then resolves to the folder of the executing assembly.
                if (String.IsNullOrEmpty(install))
                {
                    //On dev can works
                    install = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
                return install;
            }
        }

        /// <summary>
        /// Returns the folder within the installation folder, e.g. if Folder = Tools -> "C:\Program Files\PrireNor\Prirenor Studio\Tools"; if Folder = ProjectModel -> C:\Program Files\PrireNor\ProjectModel
        /// </summary>
        /// <param name="Folder"></param>
        /// <returns></returns>
        public string GetInstallFolder(CPathManager.EAppFolder Folder)
        {
            // If ProjectModel is not under Install, its sibling in Install's parent is tried, e.g.
            // "C:\Apps\Prirenor\Studio" gives "C:\Apps\Prirenor\ProjectModel". The result is
            // returned even if it does not exist.
            string folder = Path.Combine(Install, Folder.ToString());

            //Ensures the ProjectModel folder path for the JEE tools (Console Manager and jBoss)
            if (Folder == CPathManager.EAppFolder.ProjectModel && !Directory.Exists(folder))
            {
                //If the parent folder does not contain the folder, thenk search one level lowel
                DirectoryInfo parentFolder = Directory.GetParent(Install);
                if (parentFolder != null)
                {
                    folder = Path.Combine(parentFolder.FullName, Folder.ToString());
                }
            }
            return folder;
        }

        public string WorkingPath
        {
            get
            {
                string projectPath = string.Empty;
                // The order of precedence is the WorkingPath setting, then the registry value of
                // the same name, then the root of the system drive. A non-empty setting skips the
                // registry entirely.
                projectPath = CSettingsFactory.Settings["WorkingPath"];
                if (string.IsNullOrEmpty(projectPath))
                {
                    RegistryKey rkWorking = Registry.LocalMachine.OpenSubKey(KeyInstall);
                    if (rkWorking != null)
                    {
                        var install = rkWorking.GetValue("WorkingPath");
                        if (install != null)
                        {
                            projectPath = rkWorking.GetValue("WorkingPath").ToString();
                        }
                    }
                    if (String.IsNullOrEmpty(projectPath))
                    {
                        // Takes the root of the system folder, so "C:\Windows\System32" gives
                        // "C:\".
                        projectPath = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                    }
                }
                return projectPath;
            }
        }

        public string Home
        {
            get
            {
                // For example, WorkingPath "D:\Work" gives "D:\Work\Prirenor".
                return CombinePath(WorkingPath, ProductName);
            }
        }

        public string HomeEdition
        {
            get
            {
                // Any non-empty Edition setting puts edition data directly in Home. Only without
                // it is "Enterprise" appended, giving "D:\Work\Prirenor\Enterprise".
                string path = (!string.IsNullOrEmpty(CSettingsFactory.Settings["Edition"]))
                                  ? this.Home
                                  : CombinePath(Home, ProductEdition);
                // Creating the folder on read means every property built on HomeEdition creates it
                // too. Directory.CreateDirectory also builds any missing parent folders.
                EnsureDirectory(path);
                return path;
            }
        }

        public string HomeSettings
        {
            get
            {
                // Reading HomeEdition first already creates the edition folder, so this call only
                // adds the Settings level.
                string path = CombinePath(HomeEdition, "Settings");
                EnsureDirectory(path);
                return path;
            }
        }

        public string HomeTrace
        {
            get
            {
                // The name comes from EProjectFolder.Trace, so this folder has the same name as a
                // project's Trace folder but sits directly under the edition folder.
                string path = CombinePath(HomeEdition, EProjectFolder.Trace.ToString());
                EnsureDirectory(path);
                return path;
            }
        }

        public string ProjectsHome
        {
            get
            {
                string path = CombinePath(HomeEdition, m_sProjects);
                EnsureDirectory(path);
                return path;
            }
        }

        private string ProjectHome
        {
            get
            {
                // A missing or empty Project setting falls back to the name DefaultProject, which
                // is then looked up like any other project name.
                string name = CSettingsFactory.Settings[m_sProject];
                if (string.IsNullOrEmpty(name))
                {
                    name = "DefaultProject";
                }
                return this.GetProjectHome(name);
            }
        }

        //Methods

        public string GetProjectHome(string projectName)
        {
            // Null and empty names are rejected before the project registry is consulted.
            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentException(m_sProject);
            }

            // A project registered under CommonApplicationData\Prirenor keeps its own path.
            // Otherwise it lives in ProjectsHome, which is created as a side effect.
            Project.Project project = new PrirenorProjectManager(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Prirenor"
                    )
                ).Find(projectName);

            // A null from Find means the name is not registered. The fallback path creates
            // ProjectsHome, but not the project folder itself.
            if (project == null)
            {
                return CombinePath(this.ProjectsHome, projectName);
            }
            else
            {
                return project.Path;
            }
        }

        public string GetProjectHome()
        {
            return this.ProjectHome;
        }

        public string GetProjectFolder(CPathManager.EProjectFolder eFolder)
        {
            // Uses the application context held by CAppSettings, so the same enum value can give a
            // different path when running in the Scheduler.
            return GetProjectFolder(eFolder, CAppSettings.PrireNorApplicationContext);
        }

        public string GetProjectFolder(CPathManager.EProjectFolder eFolder, ePrireNorApplication applicationContext)
        {
            string folderPath;
            string folderName = eFolder.ToString();

            // Only ComponentLibrary, SOA, EntityManager, SAP and EmailIntegration are redirected.
            // Every other value falls through with folderName equal to the enum name, so Trace
            // gives "<ProjectHome>\Trace".
            switch (eFolder)
            {
                case EProjectFolder.ComponentLibrary:
                    // A non-empty ComponentLibraryFolder setting is created and returned as it is,
                    // with no folder name appended.
                    string componentLibraryFolder = CSettingsFactory.Settings["ComponentLibraryFolder"];
                    if (!string.IsNullOrEmpty(componentLibraryFolder))
                    {
                        folderPath = componentLibraryFolder;
                        EnsureDirectory(folderPath);
                        return folderPath;
                    }
                    // The name is built inside out. In the Scheduler, ComponentLibrary becomes
                    // "Scheduler\ComponentLibrary" and then
                    // "Temporary\Scheduler\ComponentLibrary"; in any other context it becomes
                    // "Temporary\ComponentLibrary".
                    if (applicationContext == ePrireNorApplication.Scheduler)
                    {
                        folderName = CombinePath("Scheduler", folderName);
                    }
                    folderName = CombinePath("Temporary", folderName);
                    break;

                case EProjectFolder.SOA:
                case EProjectFolder.EntityManager:
                    // These cases read the TemporaryFolder setting rather than a folder of their
                    // own. When that setting is present, SOA, EntityManager, SAP and
                    // EmailIntegration all return the same directory.
                    string serviceLibraryFolder = CSettingsFactory.Settings["TemporaryFolder"];
                    if (!string.IsNullOrEmpty(serviceLibraryFolder))
                    {
                        folderPath = serviceLibraryFolder;
                        EnsureDirectory(folderPath);
                        return folderPath;
                    }
                    if (applicationContext == ePrireNorApplication.Scheduler)
                    {
                        folderName = CombinePath("Scheduler", folderName);
                    }
                    folderName = CombinePath("Temporary", folderName);
                    break;

                case EProjectFolder.SAP:
                case EProjectFolder.EmailIntegration:
                    string temporaryFolder = CSettingsFactory.Settings["TemporaryFolder"];
                    if (!string.IsNullOrEmpty(temporaryFolder))
                    {
                        folderPath = temporaryFolder;
                        EnsureDirectory(folderPath);
                        return folderPath;
                    }
                    if (applicationContext == ePrireNorApplication.Scheduler)
                    {
                        folderName = CombinePath("Scheduler", folderName);
                    }
                    folderName = CombinePath("Temporary", folderName);
                    break;
            }

            // Every folderName reaching this point is relative, so the result always lies under
            // ProjectHome and is created before it is returned.
            folderPath = CombinePath(this.ProjectHome, folderName);
            EnsureDirectory(folderPath);
            return folderPath;
        }

        public string GetProjectFolder(CPathManager.EProjectFolder eFolder, string sProjectName)
        {
            string folderPath;
            // Unlike the overload above, this one creates no directory, ignores TemporaryFolder
            // and never nests under Temporary or Scheduler. For example, SAP gives "<project
            // home>\SAP".
            if (eFolder == CPathManager.EProjectFolder.ComponentLibrary)
            {
                string componentLibraryFolder = CSettingsFactory.Settings["ComponentLibraryFolder"];
                if (!string.IsNullOrEmpty(componentLibraryFolder))
                {
                    folderPath = componentLibraryFolder;
                    return folderPath;
                }
            }
            // GetProjectHome throws ArgumentException when sProjectName is null or empty.
            folderPath = CombinePath(this.GetProjectHome(sProjectName), eFolder.ToString());

            return folderPath;
        }

        public string GetUserFolder(CPathManager.EAppFolder eFolder)
        {
            string projectName = CSettingsFactory.Settings[m_sProject];
            if (string.IsNullOrEmpty(projectName))
            {
                projectName = "DefaultProject";
            }
            // Builds "<roaming AppData>\Prirenor\Enterprise\Projects\<project>\<folder>" and does
            // not create it. The Edition setting is not consulted here.
            return CombinePath(CombinePath(CombinePath(CombinePath(CombinePath(GetUserPath(), ProductName), ProductEdition), m_sProjects), projectName), eFolder.ToString());
        }

        public string GetUserFolder(CPathManager.EAppFolder eFolder, string sProjectName)
        {
            // The overload without a project name falls back to DefaultProject; this one throws on
            // an empty name instead.
            if (string.IsNullOrEmpty(sProjectName))
            {
                throw new ArgumentException(m_sProject);
            }

            return CombinePath(CombinePath(CombinePath(CombinePath(CombinePath(GetUserPath(), ProductName), ProductEdition), m_sProjects), sProjectName), eFolder.ToString());
        }

        private string GetUserPath()
        {
            // The current user's roaming application data folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public static string CommonFilePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public static string CurrentApplicationCommonPath
        {
            get
            {
                // Removing ".vshost" makes a process run under the Visual Studio hosting process,
                // such as "App.vshost", map to the same folder as "App".
                string currentProcessName = Process.GetCurrentProcess().ProcessName.Replace(".vshost", string.Empty);
                // CSettingsFactory checks this folder for appsettings.xml when it picks a settings
                // source. The path is built but not created.
                return Path.Combine(CommonFilePath, System.Windows.Forms.Application.ProductName, "Enterprise", currentProcessName);
            }
        }

        public static string CombinePath(string sParentPath, string sSuffix)
        {
            // A thin wrapper over Path.Combine. A rooted sSuffix replaces sParentPath, and a null
            // argument throws ArgumentNullException.
            return Path.Combine(sParentPath, sSuffix);
        }

        private string GetPathFromProjectHome(string sSuffix)
        {
            return CombinePath(this.ProjectHome, sSuffix);
        }

        private string GetPathFromWorkingPath(string sSuffix)
        {
            return CombinePath(this.WorkingPath, sSuffix);
        }

        private static void EnsureDirectory(string sDirectory)
        {
            // Null and empty paths are ignored. CreateDirectory also makes any missing parent
            // folders.
            if (!string.IsNullOrEmpty(sDirectory) && !Directory.Exists(sDirectory))
            {
                Directory.CreateDirectory(sDirectory);
            }
        }

        /// <summary>
        /// Recursively renders a registry key as indented text. It writes a header line with the
        /// key's own name and default value, then one line per named value, then each subkey,
        /// indenting two spaces per level of depth.
        /// </summary>
        private static string GetRegistryKey(RegistryKey registryKey, int justCount)
        {
            string sKey = "";
            try
            {
                if (registryKey != null)
                {
                    // Name holds the full path, such as "HKEY_LOCAL_MACHINE\SOFTWARE\X", so the
                    // last segment is the key's own name.
                    string[] arrKeyName = registryKey.Name.Split("\\".ToCharArray());
                    string justText = new string(' ', justCount * 2);
                    string justValueText = new string(' ', (justCount + 1) * 2);
                    sKey += string.Format("{0}{1} : {2}\r\n", justText, arrKeyName[arrKeyName.Length - 1], (string)registryKey.GetValue("", ""));

                    string[] keyValueNames = registryKey.GetValueNames();

                    // The unnamed default value is skipped here because the header line already
                    // shows it.
                    foreach (string regvalueName in keyValueNames)
                        if (!string.IsNullOrEmpty(regvalueName))
                            sKey += string.Format("{0}{1} : {2}\r\n", justValueText, regvalueName, (string)registryKey.GetValue(regvalueName, ""));

                    // Incrementing before recursing lines each subkey's header up with its
                    // parent's value lines. At justCount 1, both are indented four spaces.
                    justCount++;
                    string[] regSubKeys = registryKey.GetSubKeyNames();
                    foreach (string subKey in regSubKeys)
                        sKey += "\r\n" + CPathManager.GetRegistryKey(registryKey.OpenSubKey(subKey), justCount);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return sKey;
        }
    }
}

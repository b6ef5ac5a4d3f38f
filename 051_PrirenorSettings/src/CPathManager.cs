/*
 * Resolves folder locations for the installation, the working and home tree, each project and each
 * user. It reads them from CSettingsFactory.Settings, the local-machine registry and the system
 * special folders. A single instance is built on the first PrireNorPaths access and captures two
 * flags that never change afterwards, IsCloudPath and IsLocally; when either is set, most home,
 * project and user paths collapse to WorkingPath. Otherwise paths nest as WorkingPath root, Home,
 * HomeEdition, ProjectsHome, then a project and a folder named after an enum member. Many getters
 * create the folder they return through EnsureDirectory, whose static cache means each path string
 * is checked on disk once per process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Prirenor.Settings.Project;

namespace Prirenor.Settings
{
    /// <summary>
    /// Manages the Prirenor paths
    /// </summary>
    public class CPathManager
    {
        #region enumeration EPrirenorFolderPath

        /// <summary>
        /// Known folders ID to get installation path
        /// </summary>
        public enum EAppFolder
        {
            /// <summary>
            /// Prirenor Studio application
            /// </summary>
            Studio,

            /// <summary>
            /// Prirenor Scheduler application
            /// </summary>
            Scheduler,

            /// <summary>
            /// Prirenor console management application
            /// </summary>
            ManagementConsole,

            /// <summary>
            /// Prirenor project model directory
            /// </summary>
            ProjectModel,
            /// <summary>
            /// Prirenor tools
            /// </summary>
            Tools,

            /// <summary>
            /// Prirenor tool jboss
            /// </summary>
            jboss,

            /// <summary>
            /// Prirenor console management directory
            /// </summary>
            PrirenorConsoleManagerJEE,

            /// <summary>
            /// Prirenor Business process management JEE
            /// </summary>
            PrivaToJEE
        }

        /// <summary>
        /// Known folders ID to get project's path
        /// </summary>
        public enum EProjectFolder
        {
            /// <summary>
            /// Project database's folder
            /// </summary>
            Database,

            /// <summary>
            /// Project website's folder 
            /// </summary>
            WebApplication,

            /// <summary>
            /// Project trace folder
            /// </summary>
            Trace,

            /// <summary>
            /// Project scheduler
            /// </summary>
            Scheduler,

            /// <summary>
            /// Project Documents
            /// </summary>
            Docs,

            /// <summary>
            /// Project Resources
            /// </summary>
            Resources,

            /// <summary>
            /// Project Domains
            /// </summary>
            Domains,
            
            /// <summary>
            /// Project SOAP WebService
            /// </summary>
            SOA,

            /// <summary>
            /// Project Entity Manager
            /// </summary>
            EntityManager,

            /// <summary>
            /// Prirenor Component Library
            /// </summary>
            ComponentLibrary,

            /// <summary>
            /// Project's Temporary files
            /// </summary>
            Temporary,

            /// <summary>
            /// Prirenor Tools repository
            /// </summary>
            Tools,

            /// <summary>
            /// SAP WebService
            /// </summary>
            SAP,

            /// <summary>
            /// Custom Authentication jar files 
            /// </summary>
            CustomAuthentication,

            /// <summary>
            /// Project's Connectors data
            /// </summary>
            Connectors,
            /// <summary>
            /// Project's definition: the generated metadata resources and their assemblies
            /// </summary>
            Definition
        }

        #endregion

        #region Properties

        //Project Paths
        public const string m_sProjects = "Projects";
        /// <summary>
        /// Serves both as the settings key that holds the current project's name and as the message
        /// of the ArgumentException thrown when a project name is empty.
        /// </summary>
        public const string m_sProject = "Project";
        /// <summary>
        /// Used as the product folder name under every home tree, under the common application data
        /// folder and inside the registry key, either directly or through ProductName.
        /// </summary>
        public const string pathforSettings = "Prirenor";
        
        /// <summary>
        /// The single shared instance, created lazily by PrireNorPaths.
        /// </summary>
        private static CPathManager instance;
        /// <summary>
        /// Filled on the first ProjectHome read outside cloud and local mode. Nothing in this class
        /// clears it, so a later change of the Project setting does not move the project home.
        /// </summary>
        private string cached_project_home;

        /// <summary>
        /// True whenever a CloudPath setting exists, whatever its value.
        /// </summary>
        private bool IsCloudPath { get; set; }
        /// <summary>
        /// True only when an IsLocally setting exists and Convert.ToBoolean reads it as true; text
        /// that is not a boolean makes the first PrireNorPaths access throw FormatException.
        /// </summary>
        private bool IsLocally { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so PrireNorPaths is the only way to obtain an instance.
        /// </summary>
        private CPathManager()
        {

        }

        public static CPathManager PrireNorPaths
        {
            get
            {
                if (instance == null)
                {
                    // Both flags are read only here, once, so CSettingsFactory.Settings must
                    // already be available; settings changed after this point do not switch the
                    // path mode.
                    instance = new CPathManager
                    {
                        IsCloudPath = CSettingsFactory.Settings["CloudPath"]!=null,
                        IsLocally = CSettingsFactory.Settings["IsLocally"]!=null && Convert.ToBoolean(CSettingsFactory.Settings["IsLocally"])
                    }; 
                }
                return instance;
            }
        }

        #endregion

        #region PrireNor Paths

        /// <summary>
        /// Returns key registry where Prirenor is installed
        /// </summary>
        private string KeyInstall {
            get
            {
                // Registry subkey under SOFTWARE, built from ProductName and ProductEdition joined
                // by a space, with a trailing backslash; Install and WorkingPath open it under
                // HKEY_LOCAL_MACHINE.
                return string.Format(@"SOFTWARE\PrireNor\{0} {1}\", ProductName, ProductEdition);
            } 
        }

        // For now wee will be using the hard-coded PrireNor name for all the paths
        // instead of reading it from the version file
        private string ProductName
        {
            get
            {
                return pathforSettings;
            }
        }

        private string ProductEdition
        {
            get
            {
                // The same edition literal is hard-coded again in CurrentApplicationCommonPath, so
                // the two must be changed together for the folder trees to stay in step.
                return "Enterprise";
            }
        }

        /// <summary>
        /// Returns the installation path  
        /// </summary>
        public string Install
        {
            get
            {
                string sInstall = string.Empty;
                // OpenSubKey returns null when the key is absent, and the next check handles that
                // before the Path value is read.
                Microsoft.Win32.RegistryKey mKeyPrirenor = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyInstall);

                if (mKeyPrirenor != null && mKeyPrirenor.GetValue("Path") != null)
                {
                    sInstall = mKeyPrirenor.GetValue("Path").ToString();
                }

                if (string.IsNullOrEmpty(sInstall))
                {
                    // With no registry value, or an empty one, the folder holding the executing
                    // assembly counts as the installation folder.
                    sInstall = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
                return sInstall;
            }
        }

        /// <summary>
        ///  Returns the path install
        /// </summary>
        /// <param name="Folder"></param>
        /// <returns></returns>
        public string GetInstallFolder(EAppFolder Folder)
        {
            // The folder name is the enum member's text verbatim, so Tools gives Install\Tools and
            // the member's casing becomes the folder's casing.
            string sFolderPath = CombinePath(Install, Folder.ToString());

            // Backward compatibility for Prirenor releases older than 11
            if (Folder == EAppFolder.ProjectModel && !System.IO.Directory.Exists(sFolderPath))
            {
                // ProjectModel is also looked for beside the installation folder: with Install at
                // C:\A\B, a missing C:\A\B\ProjectModel gives C:\A\ProjectModel. The second
                // candidate is neither checked nor created, and a root Install has no parent, so
                // the first candidate stays.
                var parent = System.IO.Directory.GetParent(Install);
                if (parent != null)
                {
                    sFolderPath = System.IO.Path.Combine(parent.FullName, Folder.ToString());
                }
            }

            return sFolderPath;
        }

        /// <summary>
        /// Strings that are dynamic depending on what is on the xml file in registry. This too are setup paths.
        /// </summary>
        public string WorkingPath
        {
            get
            {
                string sWorkingPath = string.Empty;

                //Get the WorkingPath value, it may point to temp folder on client setup (which doesn't exist on developer machines)
                if (IsCloudPath)
                {
                    // Cloud mode ignores every configured or registry working path and uses the
                    // web application's App_Data folder.
                    sWorkingPath=System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
                }
                else
                {
                    // Outside cloud mode the sources are tried in this order: the WorkingPath
                    // setting, the Path setting, the registry WorkingPath value, then the parent
                    // of the startup folder (C:\Apps\Tool\bin gives C:\Apps\Tool). The value is
                    // recomputed on every read and never cached.
                    sWorkingPath = !string.IsNullOrEmpty(CSettingsFactory.Settings["WorkingPath"]) ? CSettingsFactory.Settings["WorkingPath"] : CSettingsFactory.Settings["Path"];

                    if (String.IsNullOrEmpty(sWorkingPath))
                    {
                        Microsoft.Win32.RegistryKey mKeyPrirenor = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyInstall);

                        if (mKeyPrirenor != null && mKeyPrirenor.GetValue("WorkingPath") != null)
                        {
                            sWorkingPath = mKeyPrirenor.GetValue("WorkingPath").ToString();    
                        }

                        if (string.IsNullOrEmpty(sWorkingPath))
                        {
                            sWorkingPath = new System.IO.DirectoryInfo(System.Windows.Forms.Application.StartupPath).Parent.FullName;
                        }
                    }

                    // Without IsLocally only the drive root survives, whatever the source:
                    // C:\Apps\Tool becomes C:\, so the non-local home tree always starts at a
                    // root.
                    if (!IsLocally)
                    {
                        // Extract only the root
                        sWorkingPath = System.IO.Path.GetPathRoot(sWorkingPath); 
                    }
                }

                return sWorkingPath;
            }
        }

        /// <summary>
        /// Strings that are dynamic depending on what is on the xml file in registry. The "Root" key on registry is root path to the software. E.g: c:\archivos de programa\"agencia" software\"prirenor studio".
        /// Even that this variable suggest that nowadays we support prirenor suite different products we only support and make reference today to "prirenor studio".
        /// </summary>
        public string Home
        {
            get
            {
                // Cloud or local mode returns WorkingPath unchanged; otherwise the product folder
                // sits under the root, for example C:\ joined with pathforSettings.
                if (IsCloudPath || IsLocally)
                {
                    return WorkingPath;
                }
                else
                {
                    return CombinePath(WorkingPath, ProductName);
                }
            }
        }

        /// <summary>
        ///  Home + the edition key. B5/xcelente/
        /// </summary>
        public string HomeEdition
        {
            get
            {
                string sHomeEdition;

                if (IsCloudPath || IsLocally)
                {
                    return WorkingPath;
                }
                else
                {
                    // Any non-empty Edition setting, Portable included, drops the edition
                    // subfolder and uses Home itself; without one the path is Home\Enterprise.
                    sHomeEdition = !string.IsNullOrEmpty(CSettingsFactory.Settings["Edition"]) ? Home : CombinePath(Home, ProductEdition);
                }
                
                // Only the non-cloud, non-local branch reaches this step; the early return above
                // hands back WorkingPath without creating it.
                EnsureDirectory(sHomeEdition);
                return sHomeEdition;
            }
        }

        /// <summary>
        /// HomeEdition + settings key. S45/xcelente/settings.
        /// </summary>
        public string HomeSettings
        {
            get
            {
                // Only the exact, case-sensitive value Portable diverts to the folder under
                // APP_BASE_PATH. That folder ignores the cloud and local flags and never reads
                // WorkingPath.
                if (CSettingsFactory.Settings["Edition"] != null && CSettingsFactory.Settings["Edition"].ToString().Equals("Portable"))
                {
                    return PortableSettings;
                }
                else
                {
                    // The literal "Settings" is used rather than an enum member, and
                    // PortableSettings uses the same folder name.
                    string sHomeSettings = CombinePath(HomeEdition, "Settings");
                    EnsureDirectory(sHomeSettings);
                    return sHomeSettings;
                }
            }
        }

        /// <summary>
        /// HomeEdition + trace key. Bz45/xcelente/trace
        /// </summary>
        public string HomeTrace
        {
            get
            {
                if (CSettingsFactory.Settings["Edition"] != null && CSettingsFactory.Settings["Edition"].ToString().Equals("Portable"))
                {
                    return PortableTrace;
                }
                else
                { 
                    // Uses the Trace member's name as the folder name, the same name the project
                    // Trace folder gets.
                    string sHomeTrace = CombinePath(HomeEdition, EProjectFolder.Trace.ToString());
                    EnsureDirectory(sHomeTrace);
                    return sHomeTrace;
                }
            }
        }

        /// <summary>
        /// Trace folder under the application base path, used by the portable edition
        /// </summary>
        private string PortableTrace
        {
            get
            {
                // The portable trace folder is APP_BASE_PATH\pathforSettings\Trace, created on
                // demand.
                var sHomeTrace = CombinePath(CAppSettings.APP_BASE_PATH, CombinePath(ProductName, EProjectFolder.Trace.ToString()));
                EnsureDirectory(sHomeTrace);
                return sHomeTrace;
            }
        }

        private string PortableSettings
        {
            get
            {
                var sHomeSettings = CombinePath(CAppSettings.APP_BASE_PATH, CombinePath(ProductName, "Settings"));
                EnsureDirectory(sHomeSettings);
                return sHomeSettings;
            }
        }

        /// <summary>
        // HomeEdition + project key. bz45/xcelente/projects
        /// </summary>
        public string ProjectsHome
        {
            get
            {
                if (IsCloudPath || IsLocally)
                {
                    return WorkingPath;
                }
                else
                {
                    // Without an Edition setting this is the drive root, the pathforSettings
                    // folder, Enterprise, then Projects; the folder is created here.
                    string sProjectsHome = CombinePath(HomeEdition, m_sProjects);
                    EnsureDirectory(sProjectsHome);
                    return sProjectsHome;
                }
            }
        }

        /// <summary>
        // HomeEdition + project name. bzred45/xcelente/projects/"the project name"
        /// </summary>
        private string ProjectHome
        {
            get
            {
                if (IsCloudPath || IsLocally)
                {
                    return WorkingPath;
                }
                else
                {
                    if (cached_project_home == null)
                    {
                        // An empty or missing Project setting falls back to DefaultProject, the
                        // same default GetUserFolder uses.
                        string sProjectName = CSettingsFactory.Settings[m_sProject];
                        if (string.IsNullOrEmpty(sProjectName))
                        {
                            sProjectName = "DefaultProject";
                        }
                     
                        // Only this first resolution may consult the project list; later reads
                        // return the cached string.
                        cached_project_home = GetProjectHome(sProjectName);
                    }

                    return cached_project_home;
                }
            }
        }

        /// <summary>
        // HomeEdition + project name. bzred45/xcelente/projects/"the project name"
        /// </summary>
        public string GetProjectHome(string projectName)
        {
            // Cloud and local mode answer before validation, so an empty name is accepted there.
            if (IsCloudPath || IsLocally)
            {
                return WorkingPath;
            }

            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentException(m_sProject);
            }
            // Each call builds a fresh project manager over the pathforSettings folder in common
            // application data. A registered project's own Path wins, and an unknown name falls
            // back to ProjectsHome\name.
            var projectManager = new PrirenorProjectManager(System.IO.Path.Combine(CPathManager.CommonFilePath, pathforSettings));
            Project.Project project = projectManager.Find(projectName);
            if (project == null)
            {
                // Reading ProjectsHome creates the Projects folder, but the project folder itself
                // is not created here.
                return CombinePath(ProjectsHome, projectName);
            }

            return project.Path;
        }

        /// <summary>
        // HomeEdition + project name. bzred45/xcelente/projects/"the project name"
        /// </summary>
        public string GetProjectHome()
        {
            return ProjectHome;
        }

        /// <summary>
        /// Returns the project directory [Home/Edition/Project/]
        /// </summary>
        /// <param name="eFolder"></param>
        /// <returns></returns>
        public string GetProjectFolder(EProjectFolder eFolder)
        {
            // Uses the application context held in CAppSettings.PrireNorApplicationContext.
            return GetProjectFolder(eFolder, CAppSettings.PrireNorApplicationContext);
        }

        /// <summary>
        /// Returns the project's directory. [Home/Edition/Project/] for a given application
        /// </summary>
        /// <param name="eFolder">Folder to query</param>
        /// <param name="applicationContext">Application context</param>
        /// <returns></returns>
        public string GetProjectFolder(EProjectFolder eFolder, ePrireNorApplication applicationContext)
        {
            // Get the default path
            string sFolder = eFolder.ToString();

            // Default component library path for any installation
            if (eFolder == EProjectFolder.ComponentLibrary)
            {
                // Get from settings, it overrides all configuration paths
                var componentLibraryFolder = CSettingsFactory.Settings["ComponentLibraryFolder"];
                // A non-empty ComponentLibraryFolder setting is created and returned as it is,
                // without any project or Temporary part.
                if (!String.IsNullOrEmpty(componentLibraryFolder))
                {
                    EnsureDirectory(componentLibraryFolder);
                    return componentLibraryFolder;
                }

                // component library depends of temporary
                if (applicationContext == ePrireNorApplication.Scheduler)
                {
                    // Scheduler is added first and Temporary then wraps it, giving
                    // Temporary\Scheduler\ComponentLibrary under the project home; other contexts
                    // get Temporary\ComponentLibrary.
                    sFolder = CombinePath("Scheduler", sFolder);
                }

                sFolder = CombinePath("Temporary", sFolder);
            }

            // Default SOA path for any installation
            if (eFolder == EProjectFolder.SOA)
            {
                // Get from settings, it overrides all configuration paths
                var temporaryFolder = CSettingsFactory.Settings["TemporaryFolder"];
                // SOA, SAP and EntityManager share the TemporaryFolder setting, so when it is set
                // all three return that same folder rather than subfolders of it.
                if (!String.IsNullOrEmpty(temporaryFolder))
                {
                    EnsureDirectory(temporaryFolder);
                    return temporaryFolder;
                }

                // SOA depends of temporary
                if (applicationContext == ePrireNorApplication.Scheduler)
                {
                    sFolder = CombinePath("Scheduler", sFolder);
                }

                // For example, the scheduler context gives Temporary\Scheduler\SOA, and any other
                // context gives Temporary\SOA.
                sFolder = CombinePath("Temporary", sFolder);
            }


            // Default SAP path for any installation
            if (eFolder == EProjectFolder.SAP)
            {
                // Get from settings, it overrides all configuration paths
                var temporaryFolder = CSettingsFactory.Settings["TemporaryFolder"];
                if (!String.IsNullOrEmpty(temporaryFolder))
                {
                    EnsureDirectory(temporaryFolder);
                    return temporaryFolder;
                }

                // SAP depends of temporary
                if (applicationContext == ePrireNorApplication.Scheduler)
                {
                    sFolder = CombinePath("Scheduler", sFolder);
                }

                // Same layout as SOA: Temporary\SAP, or Temporary\Scheduler\SAP for the scheduler.
                sFolder = CombinePath("Temporary", sFolder);
            }

           
            // Default entity manager path for any installation
            if (eFolder == EProjectFolder.EntityManager)
            {
                // Get from settings, it overrides all configuration paths
                var temporaryFolder = CSettingsFactory.Settings["TemporaryFolder"];
                if (!String.IsNullOrEmpty(temporaryFolder))
                {
                    EnsureDirectory(temporaryFolder);
                    return temporaryFolder;
                }

                // entity manager depends of temporary
                if (applicationContext == ePrireNorApplication.Scheduler)
                {
                    sFolder = CombinePath("Scheduler", sFolder);
                }

                // Same layout again: Temporary\EntityManager, or
                // Temporary\Scheduler\EntityManager.
                sFolder = CombinePath("Temporary", sFolder);
            }

            //Default connectors folder
            if (eFolder == EProjectFolder.Connectors)
            {
                // Connectors always lives in the project's Tools folder, as lower-case connectors.
                // The recursive call uses the default application context, which does not change
                // the Tools path.
                var folder = System.IO.Path.Combine(GetProjectFolder(EProjectFolder.Tools), "connectors");
                EnsureDirectory(folder);

                return folder;
            }

            // Get the complete path
            string sProjectFolder = CombinePath(ProjectHome, sFolder);
            // Every remaining folder is ProjectHome plus the computed name. In cloud or local mode
            // ProjectHome is WorkingPath, so Trace gives WorkingPath\Trace.
            EnsureDirectory(sProjectFolder);
            return sProjectFolder;
        }

        /// <summary>
        /// Returns the project's directory. [Home/Edition/Project/]
        /// </summary>
        /// <param name="eFolder"></param>
        /// <param name="sProjectName"></param>
        /// <returns></returns>
        public string GetProjectFolder(EProjectFolder eFolder, string sProjectName)
        {
	        // Default component library path for any installation
	        if (eFolder == EProjectFolder.ComponentLibrary)
			{
	            // Get from settings, it overrides all configuration paths
	            var componentLibraryFolder = CSettingsFactory.Settings["ComponentLibraryFolder"];
				// This overload neither inserts Temporary nor honours TemporaryFolder or an
				// application context, and it creates no directories; the override is returned
				// without being created.
				if (!String.IsNullOrEmpty(componentLibraryFolder))
				{
					return componentLibraryFolder;
				}
			}

			// For example, SOA for a registered project gives its Path\SOA; an empty name throws
			// ArgumentException unless cloud or local mode is on.
			return CombinePath(GetProjectHome(sProjectName), eFolder.ToString());
		}

        /// <summary>
        /// Returns the user path related with the prirenor project.
        /// It allows determinate the prirenor projects where is the user
        /// </summary>
        /// <returns></returns>
        public string GetUserFolder(EAppFolder eFolder)
        {
            if (IsCloudPath || IsLocally)
            {
                return WorkingPath;
            }
            else
            {
                string sCurrentProject = CSettingsFactory.Settings[m_sProject];
                if (string.IsNullOrEmpty(sCurrentProject))
                {
                    sCurrentProject = "DefaultProject";
                }
                // The layout is
                // ApplicationData\pathforSettings\Enterprise\Projects\project\folder, for example
                // ending in Projects\DefaultProject\Tools. Nothing is created and no Edition
                // setting is consulted.
                string sUserFolder = CombinePath(CombinePath(CombinePath(CombinePath(CombinePath(GetUserPath(), ProductName), ProductEdition), m_sProjects), sCurrentProject), eFolder.ToString());

                return sUserFolder;
            }
        }

        /// <summary>
        /// Returns the user path folder for a especified project
        /// </summary>
        /// <param name="eFolder"></param>
        /// <param name="sProjectName"></param>
        /// <returns></returns>
        public String GetUserFolder(EAppFolder eFolder, string sProjectName)
        {
            if (IsCloudPath || IsLocally)
            {
                return WorkingPath;
            }
            else
            {
                if (string.IsNullOrEmpty(sProjectName))
                {
                    // Same empty-name rule as GetProjectHome, with the m_sProject value as the
                    // exception message.
                    throw new ArgumentException(m_sProject);
                }

                return CombinePath(CombinePath(CombinePath(CombinePath(CombinePath(GetUserPath(), ProductName), ProductEdition), m_sProjects), sProjectName), eFolder.ToString());
            }
        }

        /// <summary>
        /// Returns the user application path
        /// </summary>
        /// <returns></returns>
        private string GetUserPath()
        {
            // The current user's roaming application data folder.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
        }

        public static string CommonFilePath
        {
            get
            {
                // The machine-wide application data folder, shared by all users.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public static string CurrentApplicationCommonPath
        {
            get
            {
                string channel = string.Empty;
                // The .vshost suffix is removed, so a debugger hosting process resolves to the
                // same folder as the plain executable.
                string process = System.Diagnostics.Process.GetCurrentProcess().ProcessName.Replace(".vshost", string.Empty);
                                
                string channelname = String.Empty;
                var appPath = new System.IO.DirectoryInfo(System.Windows.Forms.Application.StartupPath).Parent.FullName;

                if (System.IO.File.Exists(System.IO.Path.Combine(appPath, "PrirenorVersion.ini")))
                {
                    // Reads the version .ini file in the startup folder's parent. Blank and #
                    // lines are skipped and each line splits at its first =. The key channel
                    // matches case-insensitively after trimming, the first match wins, and a key
                    // without a value gives an empty channel.
                    channelname = System.IO.File.ReadLines(System.IO.Path.Combine(appPath, "PrirenorVersion.ini"))
                        .Where(line => !String.IsNullOrWhiteSpace(line) && !line.StartsWith("#"))
                        .Select(line => line.Split(new[] { '=' }, 2))
                          .Where(parts => parts[0].Trim().ToLower().Equals("channel"))
                          .Select(parts => parts.Length > 1 ? parts[1].Trim() : null)
                          .FirstOrDefault() ?? String.Empty;

                }

                // Process name and channel join without a separator: process App with channel X
                // gives AppX, so the result is
                // CommonApplicationData\pathforSettings\Enterprise\AppX. The file is read again on
                // every access.
                channel = process + channelname;

                return System.IO.Path.Combine(CommonFilePath,
                                                                CPathManager.pathforSettings,
                                                                "Enterprise",
                                                                channel
                                              );


            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the concatenated path
        /// </summary>
        public static string CombinePath(string sParentPath, string sSuffix)
        {
            // Path.Combine rules apply: a rooted suffix discards the parent, and a null argument
            // throws ArgumentNullException.
            return System.IO.Path.Combine(sParentPath, sSuffix);
        }

        /// <summary>
        /// Returns the concatenated path from project home.
        /// </summary>
        /// <param name="sSuffix"></param>
        /// <returns></returns>
        private string GetPathFromProjectHome(string sSuffix)
        {
            return CombinePath(ProjectHome, sSuffix);
        }

        /// <summary>
        /// Returns the concatenated path from working path.
        /// </summary>
        /// <param name="sSuffix"></param>
        /// <returns></returns>
        private string GetPathFromWorkingPath(string sSuffix)
        {
            return CombinePath(WorkingPath, sSuffix);
        }

        /// <summary>
        /// Check if directory exists, if not creates it.
        /// </summary>
        /// <param name="sDirectory"></param>
        private static void EnsureDirectory(string sDirectory)
        {
            // A path enters the cache after its first check, so a folder deleted later is not
            // recreated by this process. The second lookup inside the lock stops two threads from
            // both adding the same key. Keys match case-sensitively, an empty string is cached
            // without touching the disk, and null throws in ContainsKey.
            if (dirExists.ContainsKey(sDirectory))
                return;
            lock (_gateway)
            {
                if (dirExists.ContainsKey(sDirectory))
                    return;
                if (!string.IsNullOrEmpty(sDirectory) && !System.IO.Directory.Exists(sDirectory))
                {
                    System.IO.Directory.CreateDirectory(sDirectory);
                }
                dirExists.Add(sDirectory, true);
            }
        }

        /// <summary>
        /// Exact path strings already checked or created; the value is always true.
        /// </summary>
        private static Dictionary<string, bool> dirExists = new Dictionary<string, bool>();
        private static object _gateway = new object();

        /// <summary>
        /// Builds an indented text dump of a key and all its subkeys. Each level indents two
        /// spaces, a key line shows its last name segment and default value, and its named values
        /// sit one level deeper; at justCount 0 the key line has no indent and its values two
        /// spaces, and children at 1 get two and four.
        /// </summary>
        private static string GetRegistryKey(Microsoft.Win32.RegistryKey registryKey, int justCount)
        {
            string trace = "";
            string[] cutname;
            string traceHeader = new String(' ', justCount * 2);
            string traceValues = new String(' ', (justCount + 1) * 2);

            try
            {
                if (registryKey != null)
                {
                    cutname = registryKey.Name.Split("\\".ToCharArray());

                    trace = trace + String.Format("{0}{1} : {2}\r\n", traceHeader, cutname[cutname.Length - 1], (string)registryKey.GetValue("", ""));
                    foreach (string value in registryKey.GetValueNames())
                    {
                        if (!String.IsNullOrEmpty(value))
                            trace = trace + String.Format("{0}{1} : {2}\r\n", traceValues, value, (string)registryKey.GetValue(value, ""));
                    }

                    // Incremented after the values are written, so every subkey is dumped one
                    // level deeper.
                    justCount++;
                    foreach (string innerKeyname in registryKey.GetSubKeyNames())
                    {
                        trace = trace + "\r\n" + GetRegistryKey(registryKey.OpenSubKey(innerKeyname), justCount);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return trace;
        }
        #endregion
    }
}

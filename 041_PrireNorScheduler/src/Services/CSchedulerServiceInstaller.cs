using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;
using PrireNor.Defs;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// Summary description for ServiceInstaller.
    /// </summary>
    [RunInstaller(true)]
    public class CSchedulerServiceInstaller : Installer
    {
        private System.ComponentModel.Container components;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;
        private System.ServiceProcess.ServiceProcessInstaller processInstaller;

        //Instance fo server name
        private string m_sServiceName;
        private string m_sServiceDisplayName;

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        public CSchedulerServiceInstaller()
        {
            //Init components
            InitializeComponent();

            //Instance process installer
            processInstaller = new ServiceProcessInstaller();

            //Instance service installer
            serviceInstaller = new ServiceInstaller();

            //Configure process info
            processInstaller.Account = ServiceAccount.LocalSystem;

            //Configure service info
            serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // Delayed auto start makes the service start after the other automatic services at
            // boot rather than alongside them.
            serviceInstaller.DelayedAutoStart = true; 
            serviceInstaller.DisplayName = "Prirenor Scheduler Service";
            // These names are defaults only; OnBeforeInstall and OnBeforeUninstall replace them
            // from the "name" parameter.
            serviceInstaller.ServiceName = "PrireNorSchedulerService";

            //Add installers
            Installers.Add(serviceInstaller);
            Installers.Add(processInstaller);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overrides installer to handle custom parameters
        /// </summary>
        /// <param name="savedState"></param>
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            //First call base for something
            base.OnBeforeInstall(savedState);
            // Throws when no "name" parameter was given, so install stops before any service is
            // registered.
            InitServiceName();
            
            //Set service name
            serviceInstaller.ServiceName = m_sServiceName;
            serviceInstaller.DisplayName = m_sServiceDisplayName;        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="savedState"></param>
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            //First call base for something
            base.OnBeforeUninstall(savedState);
            // Uninstall must resolve the same name as install did, otherwise the service to remove
            // is not found.
            InitServiceName();

            // Set service name
            this.serviceInstaller.ServiceName = m_sServiceName;
            this.serviceInstaller.DisplayName = m_sServiceDisplayName;
        }

        /// <summary>
        /// Installs the service into Windows services list
        /// </summary>
        /// <param name="savedState"></param>
        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            //First call base for something
            base.OnBeforeUninstall(savedState);
            // The name is resolved again here because the fields set before install are not
            // carried through saved state.
            InitServiceName();

            // Add the service name to the service path in registry
            AddServiceNameToImagePath();

            // Create the event source
            try
            {
                // Creating an event source needs administrative rights; any failure is swallowed
                // so it cannot undo a service that is already installed.
                if (!EventLog.SourceExists("PrireNorSchedulers"))
                {
                    EventLog.CreateEventSource("PrireNorSchedulers", "Application");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Init server name here, for some reason we don't have access to service name in save state
        /// then we need to do it one more time
        /// </summary>
        private void InitServiceName()
        {
            //Service name
            string serviceName = Context.Parameters["name"];

            //If doesn't exists, raise excepcion
            if (string.IsNullOrEmpty(serviceName))
            {
                // Both install and uninstall fail here when the name is missing or empty.
                throw (new Exception("Service name was not specified"));
            }

            //First replace "_" for " " to display
            m_sServiceName = serviceName.Replace("_", "");
            m_sServiceDisplayName = serviceName.Replace("_", " ");
        }

        /// <summary>
        /// Registers the service name into the registry environment in order to know which service is be running now
        /// </summary>
        private void AddServiceNameToImagePath()
        {
            // Register into the registry
            RegistryKey system = Registry.LocalMachine.OpenSubKey("System");
            // Each OpenSubKey returns null when the key is absent, and the next call would then
            // throw.
            RegistryKey controlSet = system.OpenSubKey("CurrentControlSet");
            RegistryKey services = controlSet.OpenSubKey("Services");
            // Opened writable because ImagePath is rewritten; the key name must match the
            // ServiceName registered by the service installer.
            RegistryKey machine = services.OpenSubKey(m_sServiceName, true);

            // Write service name the image path
            string imagePath = machine.GetValue("ImagePath").ToString();
            // Appends the service name as a "-s" argument, so "C:\svc.exe" becomes "C:\svc.exe
            // -sJobRunner" and the running process can tell which instance it is.
            imagePath = String.Format("{0} -s{1}", imagePath, m_sServiceName);
            machine.SetValue("ImagePath", imagePath );
            Console.WriteLine("- ImagePath changed to: ");
            Console.WriteLine(imagePath );

            // Close registry keys
            machine.Close();
            // Keys are closed innermost first; an exception above leaves them open.
            services.Close();
            controlSet.Close();
            system.Close();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}

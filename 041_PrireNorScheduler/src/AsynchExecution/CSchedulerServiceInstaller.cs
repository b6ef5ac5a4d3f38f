/*
 * Registers the scheduler as a Windows service that runs as LocalSystem with delayed automatic
 * start. The fixed names set in the constructor are only defaults: before install and before
 * uninstall, both names are rebuilt from the required "name" installer parameter. After install,
 * the same name is appended as a "-s" argument to the service's registry ImagePath, and the event
 * log sources are created. Each hook calls InitServiceName first, because the registry and event
 * log steps read the name fields it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace PrireNor.Scheduler.AsynchExecution
{
    /// <summary>
    /// Installer for the service
    /// </summary>
    [RunInstaller(true)]
    public class CSchedulerServiceInstaller : Installer
    {
        #region Properties
        private System.ComponentModel.Container components = null;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;
        private System.ServiceProcess.ServiceProcessInstaller processInstaller;
        /// <summary>
        /// Constructor
        /// </summary>
        public CSchedulerServiceInstaller()
        {
            InitializeComponent();

            // Process Access
            this.processInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            // Service Access
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();

            // Process Access Settins
            this.processInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;

            // Service Settings
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.serviceInstaller.DelayedAutoStart = true;
            // These two names are overwritten in OnBeforeInstall and OnBeforeUninstall with values
            // derived from the name parameter.
            this.serviceInstaller.DisplayName = "Prirenor Scheduler Service";
            this.serviceInstaller.ServiceName = "PrireNorSchedulerService";

            // Add Installers
            this.Installers.Add(this.serviceInstaller);
            this.Installers.Add(this.processInstaller);
        }
        #endregion

        #region Method Install
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
            this.InitServiceName();

            // Install and uninstall derive the name in the same way, so uninstalling with the same
            // name parameter targets the service that install registered.
            serviceInstaller.ServiceName = this.m_sServiceName;
            serviceInstaller.DisplayName = this.m_sServiceDisplayName;

        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            base.OnBeforeUninstall(savedState);
            this.InitServiceName();

            serviceInstaller.ServiceName = this.m_sServiceName;
            serviceInstaller.DisplayName = this.m_sServiceDisplayName;

        }
        #endregion        

        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
            // Sets m_sServiceName, which AddServiceNameToImagePath and CreateEventLogSources both
            // read; otherwise they would see null.
            this.InitServiceName();
            AddServiceNameToImagePath();
            this.CreateEventLogSources();
        }

        /// <summary>
        /// Create event log sources
        /// </summary>
        void CreateEventLogSources()
        {
            // Any exception from the event log calls is swallowed, so a failure here does not fail
            // the install.
            try
            {
                if (!EventLog.SourceExists("PrireNorSchedulers"))
                {
                    EventLog.CreateEventSource("PrireNorSchedulers", "Application");
                }

                // A second source is named after this instance's service name, next to the shared
                // "PrireNorSchedulers" source.
                if (!EventLog.SourceExists(this.m_sServiceName))
                {
                    EventLog.CreateEventSource(this.m_sServiceName, "Application");
                }
            }
            catch
            {
            }
        }

        #region Properties      
        string m_sServiceName = null;
        string m_sServiceDisplayName = null;

        void InitServiceName()
        {
            // Parameters come from the installer command line; a missing or empty value throws and
            // aborts install or uninstall. Example: "My_Scheduler" gives the service name
            // "MyScheduler" and the display name "My Scheduler".
            string serviceName = Context.Parameters["name"];
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new Exception("Service name was not specified");
            }

            m_sServiceName = serviceName.Replace("_", "");
            m_sServiceDisplayName = serviceName.Replace("_", " ");

        }

        void AddServiceNameToImagePath()
        {
            // Walks down to HKLM\System\CurrentControlSet\Services\<service name>, and opens only
            // the last key for writing.
            RegistryKey parent = Registry.LocalMachine.OpenSubKey("System");
            RegistryKey parentSub = parent.OpenSubKey("CurrentControlSet");
            RegistryKey parentSub1 = parentSub.OpenSubKey("Services");
            RegistryKey parentSub2 = parentSub1.OpenSubKey(m_sServiceName, true);

            string currentValue = parentSub2.GetValue("ImagePath").ToString();

            // Example: an ImagePath of "C:\svc\Scheduler.exe" becomes "C:\svc\Scheduler.exe
            // -sMyScheduler". The started process then gets its instance name as a command-line
            // argument.
            currentValue = string.Format("{0} -s{1}", currentValue, this.m_sServiceName);

            parentSub2.SetValue("ImagePath", currentValue);
            Console.WriteLine("- ImagePath changed to: ");
            Console.WriteLine(currentValue);

            // Keys are closed from the innermost outward.
            parentSub2.Close();
            parentSub1.Close();
            parentSub.Close();
            parent.Close();
        }

        #endregion


        #region Windows Designer generated code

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

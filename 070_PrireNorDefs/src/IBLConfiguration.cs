using System;
using System.Collections;
using Prirenor.BusinessEntities.Processes;
using Prirenor.Metadata.Configuration.Business;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLConfiguration : IDisposable
    {
        /// <summary>
        /// Looks up one value by its typed key and returns it as a string.
        /// </summary>
        string GetPrirenorInfoValue(PrireNorInfoKey cInfoKey);
        
        /// <summary>
        /// Reports whether the default remote user parameter is in use.
        /// </summary>
        bool UseDefaultRemoteUserParam();

        /// <summary>
        /// Gets if the remote user internal parameter can be used
        /// This is restricted with local user provider
        /// </summary>
        bool CanUseRemoteUserInternalParam();

        /// <summary>
        /// The overloads load web application settings from either the HTTP server utility or a
        /// machine name.
        /// </summary>
        void LoadSettingsForAppWeb(System.Web.HttpServerUtility oServer);



        /// <summary>
        /// Loads the settings for a machine given by name, without an HTTP context.
        /// </summary>
        void LoadSettingsForAppWeb(string machineName);


        /// <summary>
        /// Load the Application Settings of Scheduler Service.
        /// </summary>
        /// <param name="sSchedulerServiceName">The SChedulerService name used in the binding of the scheduler </param>
        void LoadSettingsForScheduler(string sSchedulerServiceName);

        /// <summary>
        /// Checks the default remote user parameter.
        /// </summary>
        /// <param name="oServer">The server.</param>
        void CheckDefaultRemoteUserParam(System.Web.HttpServerUtility oServer);

        /// <summary>
        /// Authenticates an user using Prirenor default user configuration
        /// User mus be configured as admin user
        /// </summary>
        /// <param name="fullUserName">Default user name to use</param>
        /// <param name="oServer">Web server configuration</param>
        void OverrideDefaultRemoteUserParam(string fullUserName, System.Web.HttpServerUtility oServer);

        /// <summary>
        /// Removes the forced remote user.
        /// </summary>
        void RemoveRemoteUserForced();

        /// <summary>
        /// Sets the parameters to hash table.
        /// </summary>
        /// <param name="businessOptions"></param>
        /// <param name="environmentOptions"></param>
        Hashtable SetParametersToHashTable(BusinessConfiguration businessOptions, Prirenor.Metadata.Configuration.Environment.Environment environmentOptions);

        /// <summary>
        /// Reload the app settings using the configuration peroperties
        /// </summary>
        /// <param name="command"></param>
        /// <param name="prefix"></param>
        /// <param name="key"></param>
        void ReloadApplicationSettings(string command, string prefix, string key);
    }
}

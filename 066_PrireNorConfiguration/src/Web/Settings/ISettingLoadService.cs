/*
 * Declares the settings-loading contract, whose members mix Azure Storage table access, an
 * HttpClient and System.Web machine-key configuration types.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace PrireNor.Configuration.Web.Settings
{
    public interface ISettingLoadService
    {
        Microsoft.WindowsAzure.Storage.Table.CloudTable GetSettingsTableStorage();
        string GetApplicationVirtualPath();
        string GetPrirenorLBCloudEnvironmentVariable();
        string GetPrirenorCloudSecretKeyEnvironmentVariable();
        void LoadPrirenorDiagnosticsSettings();
        Dictionary<string, string> LoadRemoteSettings();
        /// <summary>
        /// Both loaders return an Exception rather than void, so a caller has a value to inspect
        /// after the load.
        /// </summary>
        Exception LoadSettingsFromRunWebApp(Dictionary<string, string> settings);
        Exception LoadSettingsFromTableStorage(string applicationVirtualPath, IDictionary<string, string> settings);
        HttpClient GetWebAppClientSettings();
        void SetMachineKeyConfiguration();
        System.Web.Configuration.MachineKeySection GetMachineKeyConfiguration();
    }
}

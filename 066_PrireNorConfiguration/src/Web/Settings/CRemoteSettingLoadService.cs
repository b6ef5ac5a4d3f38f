/*
 * Builds a name-to-value settings dictionary for the hosting web application from two optional
 * remote sources. App settings decide which sources run. The first is a REST endpoint that returns
 * a JSON array. The second is an Azure table partitioned by the application's first virtual path
 * segment. Each loader fills the shared dictionary in place and returns its exception instead of
 * throwing, so the caller decides how serious it is. A REST failure is only written to the event
 * log, while a table failure is logged and then raised as a generic error. Because the table runs
 * second, its values replace REST values with the same key.
 */
using PrireNor.Defs;
using PrivaTo.Cloud;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Hosting;

namespace PrireNor.Configuration.Web.Settings
{
    // The sibling namespace PrireNor.Configuration.Web.Uri and the class PrireNor.Configuration.ConfigurationManager hide these two.
    using ConfigurationManager = System.Configuration.ConfigurationManager;
    using Uri = System.Uri;

    public static class CRemoteSettingLoadService
    {
        /// <summary>
        /// These are the table column used as the filter and the property names read from each JSON
        /// object; they have to match the endpoint's payload and the table's schema.
        /// </summary>
        private const string PARTITION_KEY_PROPERTY_NAME = "PartitionKey";
        private const string CONFIG_KEY_PROPERTY = "configKey";
        private const string CONFIG_VALUE_PROPERTY = "configValue";
        private const string LOCALHOST_SERVER_NAME = "localhost";
        /// <summary>
        /// Names of process environment variables: the first supplies the host put into the
        /// endpoint URL, with localhost used when it is unset or empty, and the second supplies the
        /// credential for the Basic authorization header.
        /// </summary>
        private const string PRIRENOR_LB_VARIABLE_NAME = "PrirenorLBCloud";
        private const string PRIRENOR_SECRET_KEY_VARIABLE_NAME = "PrirenorCloudSecretKey";
        private const string BASIC_AUTHENTICATION_HEADER = "Basic";
        private const string ENVIRONMENT_SETTINGS_NAME = "EnvironmentSettings";

        /// <summary>
        /// When neither CloudEndpointSettingsLoaderBase nor EnvironmentSettingsConnectionString is
        /// set, nothing is contacted and an empty dictionary is returned.
        /// </summary>
        public static Dictionary<string,string> LoadSettingForVirtualMachine()
        {
            var settings = new Dictionary<string, string>();

            Exception exception = null;

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["CloudEndpointSettingsLoaderBase"]))
            {
                exception = LoadSettingsFromRunWebApp(settings);
            }

            // A REST failure is logged under the application's virtual path and then cleared, so
            // loading goes on to the table and keeps any entries the endpoint added before it
            // failed.
            if (exception != null)
            {
                EventLog.WriteEntry(HostingEnvironment.ApplicationVirtualPath, "Error loading CloudRun settings for the BPM engine. Caused by " + exception.Message + "\n\n" + exception.StackTrace, EventLogEntryType.Error);
                exception = null;
            }

            // The table load runs even when the REST load succeeded, and the indexer assignment
            // overwrites keys already present.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["EnvironmentSettingsConnectionString"]))
            {
                exception = LoadSettingsFromTableStorage(settings);
            }


            // Only a table failure stops the load: the original exception goes to the event log,
            // and the thrown exception carries no inner exception.
            if (exception != null)
            {
                EventLog.WriteEntry(HostingEnvironment.ApplicationVirtualPath, "Error loading TableStorage settings for the BPM engine. Caused by " + exception.Message + "\n\n" + exception.StackTrace, EventLogEntryType.Error);
                throw new Exception("Unable to load environment configuration settings, please contact your environment's manager");
            }

            return settings;
        }

        /// <summary>
        /// Loads the settings from the web app CloudRun from rest.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        private static Exception LoadSettingsFromRunWebApp(Dictionary<string, string> settings)
        {

   
            // Any failure below is caught and handed back rather than thrown, whether a missing
            // setting, a timeout, a body that is not JSON, or an element without the expected
            // properties.
            try
            {
                var client = GetWebAppClientSettings();
                var lbSettingValue = GetPrirenorLBCloudEnvironmentVariable();
                var secretKey = GetPrirenorCloudSecretKeyEnvironmentVariable();

                // The secret key is placed in the header exactly as read; no encoding is applied
                // here.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(BASIC_AUTHENTICATION_HEADER, secretKey);

                // CloudEndpointSettingsLoader is a format string in which {0} gets the first
                // virtual path segment and {1} the balancer host; for the path /Engine with
                // PrirenorLBCloud unset, {0} is Engine and {1} is localhost.
                var url = string.Format(ConfigurationManager.AppSettings["CloudEndpointSettingsLoader"], HostingEnvironment.ApplicationVirtualPath.Split('/')[1], string.IsNullOrEmpty(lbSettingValue) ? LOCALHOST_SERVER_NAME : lbSettingValue);

                // Both the request and the body read block through Result; the body has to parse
                // as a JSON array whose elements are objects.
                var jsonArraySettings = JsonConvert.DeserializeObject<JArray>(client.GetAsync(url).Result.Content.ReadAsStringAsync().Result);

                foreach (JToken jsonSetting in jsonArraySettings)
                {
                    var setting = (JObject) jsonSetting;

                    var settingName = setting[CONFIG_KEY_PROPERTY].Value<string>();
                    var settingValue = setting[CONFIG_VALUE_PROPERTY].Value<string>();

                    // The DSNDB entry, matched without regard to case, is rewritten by
                    // StringConnectionUtil before it is stored; all other values are kept
                    // verbatim.
                    if (settingName.Equals("DSNDB", StringComparison.InvariantCultureIgnoreCase))
                    {
                        settingValue = new StringConnectionUtil().ConnectionFromDataSource(settingValue);
                    }

                    // A repeated key keeps the last value instead of throwing.
                    settings[settingName] = settingValue;
                }
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        /// <summary>
        /// Loads the settings from the azure storage table.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        private static Exception LoadSettingsFromTableStorage(IDictionary<string, string> settings)
        {

         
            try
            {
                // Splitting on '/' makes index 1 the first segment: /Engine/Sub yields Engine, and
                // the root path / yields an empty string.
                var appPath = HostingEnvironment.ApplicationVirtualPath.Split('/')[1];

                var table = GetSettingsTableStorage();

                TableContinuationToken token = null;

                // Only rows whose PartitionKey equals that segment are read, and each row's RowKey
                // becomes the setting name.
                var query = new TableQuery<TableStorageSetting>().Where(TableQuery.GenerateFilterCondition(PARTITION_KEY_PROPERTY_NAME,"eq",appPath)); //Instance of the application

                // The table service returns results in segments; each call passes the token from
                // the previous one, and the loop ends when no token comes back, so every matching
                // row is read.
                do
                {
                    var prev = table.ExecuteQuerySegmented(query, token);

                    token = prev.ContinuationToken;

                    foreach (var setting in prev.Results)
                    {
                        var settingValue = setting.SettingValue;

                        if (setting.RowKey.Equals("DSNDB", StringComparison.InvariantCultureIgnoreCase))
                        {
                            settingValue = new StringConnectionUtil().ConnectionFromDataSource(settingValue);
                        }

                        settings[setting.RowKey] = settingValue;
                    }

                } while (token != null);
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        private static string GetApplicationVirtualPath()
        {
            return HostingEnvironment.ApplicationVirtualPath;
        }

        /// <summary>
        /// The timeout of 10000 milliseconds, ten seconds, covers the whole request.
        /// </summary>
        private static HttpClient GetWebAppClientSettings()
        {
            return new HttpClient()
            {
                BaseAddress = new Uri(ConfigurationManager.AppSettings["CloudEndpointSettingsLoaderBase"]),
                Timeout = new TimeSpan(0, 0, 0, 0, 10000)
            };
        }

        /// <summary>
        /// Parse throws on a malformed connection string; because this runs inside the loader's try
        /// block, that error comes back as the returned exception.
        /// </summary>
        private static CloudTable GetSettingsTableStorage()
        {
            return CloudStorageAccount.Parse(ConfigurationManager.AppSettings["EnvironmentSettingsConnectionString"]).CreateCloudTableClient().GetTableReference(ENVIRONMENT_SETTINGS_NAME);
        }

        private static string GetPrirenorLBCloudEnvironmentVariable()
        {
            return Environment.GetEnvironmentVariable(PRIRENOR_LB_VARIABLE_NAME);
        }

        private static string GetPrirenorCloudSecretKeyEnvironmentVariable()
        {
            return Environment.GetEnvironmentVariable(PRIRENOR_SECRET_KEY_VARIABLE_NAME);
        }
    }
}

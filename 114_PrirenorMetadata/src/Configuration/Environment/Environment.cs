using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Configuration.Environment
{
    /// <summary>
    /// The environment options of the configuration, one catalog object per environment type.
    /// </summary>
    public class Environment : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EnvironmentConfiguration; }
        }

        /// <summary>
        /// The environment these options belong to.
        /// </summary>
        public EnvironmentType EnvironmentType { get; set; }

        public EnvironmentParameters Params { get; set; }

        /// <summary>The environment a provider's environment entry is for.</summary>
        public EnvironmentType EnvironmentName { get; set; }

        /// <summary>A provider's custom values for this environment.</summary>
        public System.Collections.Generic.Dictionary<string, string> Customs { get; set; }
    }

    /// <summary>
    /// The parameters of one environment.
    /// </summary>
    public class EnvironmentParameters
    {
        /// <summary>
        /// Comma-separated origins allowed by CORS; "*" or empty allows every origin.
        /// </summary>
        public string CorsAllowOrigins { get; set; }
        // The attribute cryptography settings of the environment (035's AttributeCryptographyParameters).
        public string CryptographyKeyUrl { get; set; }
        public string CryptographyEncryptionAlgorithm { get; set; }
        public string CryptographyHashAlgorithm { get; set; }

        /// <summary>Whether push notifications are enabled for the environment (039 AzureNotificationsManager).</summary>
        public bool EnablePushNotifications { get; set; }

        /// <summary>The SMS settings of multi-factor authentication (100 MFA): provider name, Twilio account,
        /// sender numbers (JSON list), default country code, attempts and times (0 or less: the MFA defaults).</summary>
        public string SmsPrincipalProvider { get; set; }
        public string SmsTwilioAccountSid { get; set; }
        public string SmsTwilioAuthToken { get; set; }
        public string SmsTwilioFromNumbers { get; set; }
        public string SmsDefaultCountryCode { get; set; }
        public int SmsAttempts { get; set; }
        public int SmsCodeValidityTimeInMinutes { get; set; }
        public int SmsTimeAfterMaxAttempts { get; set; }

        /// <summary>The database of the query engine (096 OdsDataProviderQuery): provider type name
        /// (an EProviderType) and connection string; both blank: the default database.</summary>
        public string QueryEngineProviderType { get; set; }
        public string QueryEngineDSNDB { get; set; }

        /// <summary>The reporting (analysis) database (096 OdsDataProviderAnalysis), the RepProviderType and
        /// RepDSNDB settings: provider type name and connection string; both blank: the default database.</summary>
        public string RepProviderType { get; set; }
        public string RepDsndb { get; set; }
    }
}

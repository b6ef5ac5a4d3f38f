/*
 * Reports SOA and WS-Security settings as dictionary health-check results. PrepareModule reads two
 * flags from CSettingsFactory.Settings into fields, and one test method just echoes them. The
 * other test, when WS-Security is on, parses four X509 store settings with TryParseEnum and, only
 * if every parse succeeds, looks the certificate up with CheckExistCertificate. PrepareModule must
 * run before the tests, since until then both flags keep their default false and the security test
 * reports NotApplicable.
 */
using System;
using System.Linq;
using PrireNor.Defs.HealthCheck.Interfaces;
using PrireNor.Defs.HealthCheck.Definitions;
using PrireNor.Defs.HealthCheck.Elements;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using Prirenor.Settings;

namespace PrireNor.Web.HealthCheck
{
    public class HealthCheckSOAModule : IHealthCheckBaseModule
    {
        #region Health Checks Modules definition

        /// <summary>
        /// Set only to true inside this class, by PrepareModule; the public Prepared setter lets
        /// callers reset it.
        /// </summary>
        private Boolean _prepared;
        private bool wsSecurityEnabled;
        private bool wsLegacyEnabled;

        /// <summary>
        /// Id, Name and Description all return the same constant.
        /// </summary>
        public string Id
        {
            get { return "SOA"; }
        }

        public string Name
        {
            get { return "SOA"; }
        }

        public string Description
        {
            get { return "SOA"; }
        }

        public bool Prepared
        {
            get { return this._prepared; }
            set { this._prepared = value; }

        }

        public void PrepareModule()
        {
            //Get config settings
            string wsSecurityEnabledStr = CSettingsFactory.Settings["WsSecurityEnabled"];
            // Accepts "1" or, case-insensitively, "true"; null or any other text such as "yes" or
            // "0" gives false. The null check comes first because ToLower on a missing setting
            // would throw.
            this.wsSecurityEnabled = wsSecurityEnabledStr != null? (wsSecurityEnabledStr == "1" || wsSecurityEnabledStr.ToLower() == "true"): false;
            string wsLegacyEnabledStr = CSettingsFactory.Settings["wsLegacyEnabled"];
            this.wsLegacyEnabled = wsLegacyEnabledStr != null ? (wsLegacyEnabledStr == "1" || wsLegacyEnabledStr.ToLower() == "true") : false;
        
            //set Prepared to true to confirm operation was successful
            _prepared = true;
        }

        /// <summary>
        /// Registers nothing, so neither test receives values through hcParams, which both ignore.
        /// </summary>
        public void RegisterParameters(HealthCheckParamsDescriptorCollector paramsDescriptorCollector)
        {
        }

        #region Health check methods
        [HealthCheckTestMethod(id: "8f6337cd-e63f-4061-911c-cf0b63bbea27",
            name: "CheckSOAConfiguration",
            Description = "",
            Architecture = HealthCheckArchitecture.OnPremisesCloud, Scope = HealthCheckScope.EngineScheduler)]
        public PrireNor.Defs.HealthCheck.Elements.HealthCheckResult CheckSOAConfiguration(PrireNor.Defs.HealthCheck.Elements.HealthCheckParams hcParams)
        {
            HealthCheckResult hcResponse = new HealthCheckResult(HealthCheckResultMode.Dictionary);
            hcResponse.TestResult.Add("wsSecurityEnabled", this.wsSecurityEnabled);
            hcResponse.TestResult.Add("wsLegacyEnabled", this.wsLegacyEnabled);
            return hcResponse;
        }

        [HealthCheckTestMethod(id: "e7eb7027-c9bc-4315-9923-a31e0937db1f",
            name: "CheckWsSecurityConfiguration",
            Description = "",
            Architecture = HealthCheckArchitecture.OnPremisesCloud, Scope = HealthCheckScope.EngineScheduler)]
        public PrireNor.Defs.HealthCheck.Elements.HealthCheckResult CheckWsSecurityConfiguration(PrireNor.Defs.HealthCheck.Elements.HealthCheckParams hcParams)
        {
            HealthCheckResult hcResponse = new HealthCheckResult(HealthCheckResultMode.Dictionary);

            try
            {
                if (wsSecurityEnabled)
                {
                    // The find value is read but not checked here; it is used only if all four
                    // enum settings parse.
                    string wsSecurityX509CertFindValue = CSettingsFactory.Settings["WsSecurityX509CertFindValue"];

                    StoreLocation storeLocation;
                    // A missing setting makes Enum.Parse fail on null, and a name in the wrong
                    // case fails because the parse is case-sensitive. Either way TryParseEnum
                    // returns false and the key is recorded as invalid instead of ending the
                    // method.
                    if (!TryParseEnum<StoreLocation>(CSettingsFactory.Settings["WsSecurityX509CertStoreLocation"], out storeLocation))
                        hcResponse.TestResult.Add("WsSecurityX509CertStoreLocation", "invalid");

                    StoreName storeName;
                    if (!TryParseEnum<StoreName>(CSettingsFactory.Settings["WsSecurityX509CertStoreName"], out storeName))
                        hcResponse.TestResult.Add("WsSecurityX509CertStoreName", "invalid");

                    X509FindType X509CertFindType;
                    if (!TryParseEnum<X509FindType>(CSettingsFactory.Settings["WsSecurityX509CertFindType"], out X509CertFindType))
                        hcResponse.TestResult.Add("WsSecurityX509CertFindType", "invalid");

                    X509CertificateValidationMode X509CertValidationMode;
                    if (!TryParseEnum<X509CertificateValidationMode>(CSettingsFactory.Settings["WsSecurityX509CertValidationMode"], out X509CertValidationMode))
                        hcResponse.TestResult.Add("WsSecurityX509CertValidationMode", "invalid");


                    // TestResult is empty before the four parses, so any entry means a setting was
                    // invalid. For example, a bad store name alone adds one entry and skips the
                    // certificate lookup.
                    var configurationValid = !hcResponse.TestResult.Any();
                    if (configurationValid)
                    {
                        // Stays null when the store opens but Find matches nothing, which selects
                        // the "Certificate not found" message.
                        Exception exception = null;
                        //Check that needed certificate exists
                        if (CheckExistCertificate(storeName, storeLocation, X509CertFindType, wsSecurityX509CertFindValue, ref exception))
                            hcResponse.TestResult.Add("CertificateValid", true);
                        else
                        {
                            hcResponse.TestResult.Add("CertificateValid", false);
                            hcResponse.TestResult.Add("CertificateValidError", exception != null ? exception.Message : "Certificate not found");
                        }
                    }
                    // The summary reflects only the parsing step, so a parsed configuration whose
                    // certificate is missing still reports Ok alongside CertificateValid false.
                    hcResponse.TestResult.Add("ConfigurationSummary", configurationValid? HealthCheckStatus.Ok.ToString(): HealthCheckStatus.NotOk.ToString());
                }
                else
                    hcResponse.TestResult.Add("ConfigurationSummary", HealthCheckStatus.NotApplicable.ToString());
            }
            catch (Exception ex)
            {
                // Entries added before the failure stay in TestResult alongside the exception.
                hcResponse.FatalException = ex;
            }
          
            return hcResponse;
        }

        #endregion

        /// <summary>
        /// Opens the store read-only and passes validOnly false to Find, so an expired or untrusted
        /// certificate still counts as found. Any exception from opening or searching is handed
        /// back through the ref parameter, and the method returns false.
        /// </summary>
        private bool CheckExistCertificate(StoreName storeName, StoreLocation storeLocation, X509FindType findType, string findValid, ref Exception exception)
        {
            try
            {
                X509Store oStore = new X509Store(storeName, storeLocation);

                oStore.Open(OpenFlags.ReadOnly);
                return oStore.Certificates.Find(findType, findValid, false).Count > 0;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }            
        }

        /// <summary>
        /// Wraps a case-sensitive Enum.Parse in a catch-all. Null, unknown names or a T that is not
        /// an enum all yield false, with parsed set to default(T). Numeric text such as "7" still
        /// parses even when no member has that value.
        /// </summary>
        public bool TryParseEnum<T>(string value,out T parsed)
        {           
            try
            {
                parsed = (T)Enum.Parse(typeof(T), value);
                return true;
            }
            catch
            {
                parsed = default(T);
                return false;
            }
        }

        #endregion
    }
}

/*
 * Health-check module that reports whether SMTP mail settings are present and can send a test
 * message on request. PrepareModule reads the settings once into fields and must run before either
 * test method, since both read those fields; until then server is null and the configuration check
 * fails. RegisterParameters publishes the inputs of TestSendEmail under the same identifier its
 * attribute carries. Both tests collect name and status pairs in a HealthCheckResult;
 * TestSendEmail sends mail only when no earlier check added data, and records send failures in the
 * result instead of throwing.
 */
using System;
using System.Linq;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.Defs.HealthCheck.Interfaces;
using PrireNor.Defs.HealthCheck.Definitions;
using Prirenor.Settings.KeysBranchByAbstraction;
using PrireNor.Commons.Clients.SMTP;
using Prirenor.Settings;

namespace PrireNor.WFES.HealthCheck
{
   public class HealthCheckSMTPConfigurationModule : IHealthCheckBaseModule
    {
       #region Properties

        /// <summary>
        /// Set to true at the end of PrepareModule and exposed through Prepared, which outside code
        /// can also change.
        /// </summary>
        private bool _prepared;
        private bool enableEmail;
        private string smtpType;
        private string server;        
        private string encryptPass;
        private string emailAccount;
        private string emailFrom;
        private bool enableSsl;
        private bool isCloud;
        private IMailClient smtpClient;

        public string Id
        {
            get { return "SMTP"; }
        }

        public string Name
        {
            get { return "SMTP"; }
        }

        public string Description
        {
            get { return ""; }
        }

        public bool Prepared
        {
            get
            {
                return _prepared;
            }
            set
            {
                _prepared = value;
            }
        }
        #endregion

        #region Methods

        public void PrepareModule()
        {
            // EnableEmail and smtpType fall back to false and SMTPRelay when absent; the indexer
            // reads below take whatever the settings store returns for a missing key.
            enableEmail = CSettingsFactory.GetBoolean("EnableEmail", false);
            smtpType = CSettingsFactory.GetValue("smtpType", "SMTPRelay");
            server = CSettingsFactory.Settings["SMTPServer"];
            encryptPass = CSettingsFactory.Settings["smtpPassword"];
            emailAccount = CSettingsFactory.Settings["smtpAccount"];
            emailFrom = CSettingsFactory.Settings["smtpSenderAcc"];
            enableSsl = CSettingsFactory.GetBoolean("smtpEnableSsl", false);
            isCloud = BranchByAbstraction.IsCloud();            

            _prepared = true;
        }


        public void RegisterParameters(HealthCheckParamsDescriptorCollector paramsDescriptorCollector)
        {

            // The identifier below matches the attribute on TestSendEmail, tying these parameters
            // to that test; emailFrom and emailTo are flagged true, the two names ValidateParams
            // insists on.
            HealthCheckParamsDescriptor descriptor = new HealthCheckParamsDescriptor();

            descriptor.Add("emailFrom", HealthCheckTypeParam.String, "", true);
            descriptor.Add("emailTo", HealthCheckTypeParam.String, "", true);
            descriptor.Add("emailSubject",HealthCheckTypeParam.String, "", false);
            descriptor.Add("emailBody", HealthCheckTypeParam.String,"", false);
            paramsDescriptorCollector.Add("fcc59614-e97f-4bba-a97d-516c697cab6f", descriptor);

        }
        #endregion

        #region TestMethods

        [HealthCheckTestMethod("6c5ea5e5-789d-4996-987e-79de1368b136", "CheckConfiguration",
            Description = "", Architecture = HealthCheckArchitecture.OnPremisesCloud, Scope = HealthCheckScope.EngineScheduler)]
        public HealthCheckResult CheckConfiguration(HealthCheckParams hcParams)
        {
            // enableEmail is always reported, but the summary depends only on the server setting,
            // so disabled email can still show an Ok summary.
            HealthCheckResult result = new HealthCheckResult();
            {
                // validate if SMTP configuration is enabled
                result.AddData("enableEmail",
                    enableEmail ? HealthCheckStatus.Enabled.ToString() : HealthCheckStatus.Disabled.ToString());
            }

            if (!IsValidConfiguration(ref result))
            {
                result.AddData("SMTPConfigurationSummary", HealthCheckStatus.Error.ToString());
            }
            else
            {
                result.AddData("SMTPConfigurationSummary", HealthCheckStatus.Ok.ToString());
            }

            return result;
        }

        [HealthCheckTestMethod("fcc59614-e97f-4bba-a97d-516c697cab6f", "TestSendEmail",
            Description = "", Architecture = HealthCheckArchitecture.OnPremisesCloud, Scope = HealthCheckScope.EngineScheduler)]
        public HealthCheckResult TestSendEmail   (HealthCheckParams hcParams)
        {
            HealthCheckResult result = new HealthCheckResult();

            // Adding data here also blocks the send below, because the send runs only while the
            // result is still empty.
            if(!enableEmail)
            {
                result.AddData("enableEmail", HealthCheckStatus.Disabled.ToString());
            }

            if (!IsValidConfiguration(ref result))
            {
                result.AddData("SMTPConfigurationSummary", HealthCheckStatus.Error.ToString());
            }

            // Example: email enabled and server set leave the result empty, so the test proceeds;
            // disabled email or a blank server each add an entry, and those entries are returned
            // without sending.
            if (!result.AnyData())
            {
                // Missing emailFrom or emailTo is thrown as a HealthCheckException rather than
                // recorded in the result.
                if (!ValidateParams(hcParams))
                    throw new HealthCheckException(HealthCheckExceptionType.InvalidParameters,
                        "This test require paramaters: 'emailFrom' 'emailTo' ");

                SMTPClient client = new SMTPClient();
                System.Net.Mail.SmtpClient smtp = null;
                try
                {
                    smtp = client.getClientSMTP(server, emailAccount, encryptPass, enableSsl);
                    string from = hcParams.Get<string>("emailFrom");
                    string to = hcParams.Get<string>("emailTo");

                    // Subject and body fall back to fixed texts when the caller did not supply
                    // them.
                    smtp.Send(from, to, hcParams.Get<string>("emailSubject","Hello"), hcParams.Get<string>("emailBody", "Hello world from Prirenor!!"));
                    result.AddData("SMTPConnection", HealthCheckStatus.Ok.ToString());
                }
                catch (Exception ex)
                {
                    // Any failure while building the client or sending is reported as an
                    // SMTPConnection error plus the exception message.
                    result.AddData("SMTPConnection", HealthCheckStatus.Error.ToString());
                    result.AddData("SMTPConnectionError", ex.Message);
                }
                finally
                {
                    // smtp stays null if getClientSMTP threw, so only a client that was created is
                    // disposed.
                    if (smtp != null)
                        smtp.Dispose();
                }
            }
            return result;

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The configuration is valid when the SMTP server is set; otherwise "smtpserver" is
        /// reported invalid.
        /// </summary>
        private bool IsValidConfiguration(ref HealthCheckResult result)
        {
            // Only the server is checked; account, password and sender may be empty and the
            // configuration still counts as valid.
            if (string.IsNullOrEmpty(server))
            {
                result.AddData("smtpserver", "invalid");
                return false;
            }
            return true;
        }
        private bool ValidateParams(HealthCheckParams hcParams)
        {
            bool ret = true;
            // Both checks run, and either missing name makes the result false.
            if (!hcParams.ValidateNonNullParam("emailFrom")) ret = false;
            if (!hcParams.ValidateNonNullParam("emailTo")) ret = false;
            return ret;
        }

        #endregion

    }
}

/*
 * Drives HealthCheckSMTPConfigurationModule through its two checks, with the settings loaded and
 * the module prepared by Prepare for each test and cleared in Dispose. TestSendEmail sends a mail
 * described by the HealthCheckParams, here to a FakeSmtpServer, and CheckConfiguration only
 * reports on the settings. Each test reads the outcome from named entries of TestResult, such as
 * SMTPConnection, enableEmail, smtpserver and SMTPConfigurationSummary.
 */
using System;
using System.Collections;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.WFES.HealthCheck;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Health check: the SMTP module of the engine (configuration check and test mail).
    /// </summary>
    [Collection("Settings")]
    public class SmtpHealthCheckTests : IDisposable
    {
        private static HealthCheckSMTPConfigurationModule Prepare(Hashtable settings)
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            // The settings are loaded before PrepareModule runs, so the module is prepared against
            // this table.
            CSettingsFactory.Initialize(settings);
            var module = new HealthCheckSMTPConfigurationModule();
            module.PrepareModule();
            return module;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        [Fact]
        public void TestSendEmailSendsTheMailThroughTheConfiguredServer()
        {
            using (var server = new FakeSmtpServer())
            {
                var module = Prepare(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address } });
                // Sender, recipient and subject of the test mail are passed as named parameters,
                // not taken from the settings.
                var hcParams = new HealthCheckParams { { "emailFrom", "engine@mail.example" }, { "emailTo", "admin@mail.example" }, { "emailSubject", "HC subject" } };

                HealthCheckResult result = module.TestSendEmail(hcParams);

                // Ok under SMTPConnection reports that the server accepted the mail.
                Assert.Equal("Ok", result.TestResult["SMTPConnection"]);
                string mail = Assert.Single(server.Messages);
                Assert.Contains("HC subject", mail);
                Assert.Contains("admin@mail.example", mail);
            }
        }

        // The summary follows the server setting only; the enableEmail entry written first is a
        // report, not a failure (it used to make the summary Error whatever the server).
        [Theory]
        [InlineData("mail.example", "Ok")]
        [InlineData(null, "Error")]
        public void CheckConfigurationSummaryFollowsTheServerSetting(string smtpServer, string expectedSummary)
        {
            // Only EnableEmail is set by default; the server is added per case.
            var settings = new Hashtable { { "EnableEmail", "true" } };
            if (smtpServer != null)
            {
                settings.Add("SMTPServer", smtpServer);
            }
            var module = Prepare(settings);

            HealthCheckResult result = module.CheckConfiguration(new HealthCheckParams());

            Assert.Equal("Enabled", result.TestResult["enableEmail"]);
            Assert.Equal(expectedSummary, result.TestResult["SMTPConfigurationSummary"]);
            // Traced: with mail.example the summary is Ok and no smtpserver entry exists; with no
            // server the summary is Error and an smtpserver entry reports it.
            Assert.Equal(smtpServer == null, result.TestResult.ContainsKey("smtpserver"));
        }

        [Fact]
        public void TestSendEmailDoesNotSendWhenMailIsDisabled()
        {
            using (var server = new FakeSmtpServer())
            {
                var module = Prepare(new Hashtable { { "EnableEmail", "false" }, { "SMTPServer", server.Address } });
                var hcParams = new HealthCheckParams { { "emailFrom", "engine@mail.example" }, { "emailTo", "admin@mail.example" } };

                HealthCheckResult result = module.TestSendEmail(hcParams);

                Assert.Equal("Disabled", result.TestResult["enableEmail"]);
                // With mail disabled the module reports so and never tries the connection.
                Assert.False(result.TestResult.ContainsKey("SMTPConnection"));
                Assert.Empty(server.Messages);
            }
        }

        [Fact]
        public void TestSendEmailWithoutRecipientParametersIsRejected()
        {
            var module = Prepare(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", "mail.example" } });

            // emailTo is missing, so the call fails on its parameters.
            var ex = Assert.Throws<HealthCheckException>(() => module.TestSendEmail(new HealthCheckParams { { "emailFrom", "engine@mail.example" } }));

            // InvalidParameters tells this rejection apart from other health check failures.
            Assert.Equal(HealthCheckExceptionType.InvalidParameters, ex.ExceptionType);
        }
    }
}

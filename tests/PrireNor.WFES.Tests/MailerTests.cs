/*
 * Exercises CMailer.sendEmail against a FakeSmtpServer, with settings loaded through
 * CSettingsFactory for each test and cleared in Dispose. The tests cover delivery to several
 * semicolon-separated recipients with the configured sender, the string-array form that carries
 * attachments, silence when EnableEmail is false, and an ArgumentException for arguments that fit
 * no accepted form. The Settings collection keeps these tests from running alongside others that
 * change the same global settings.
 */
using System;
using System.Collections;
using System.IO;
using PrireNor.WFES.Messaging;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Send email: the mail calls rules and the engine make through CMailer.sendEmail.
    /// </summary>
    [Collection("Settings")]
    public class MailerTests : IDisposable
    {
        private static void Configure(Hashtable settings)
        {
            // The source type is set first, then the table given here becomes the settings the
            // mailer reads.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(settings);
        }

        public void Dispose()
        {
            // xUnit builds and disposes one instance per test, so every test starts without the
            // settings of the one before.
            CSettingsFactory.Clean();
        }

        [Fact]
        public void SendEmailDeliversTheMessageToTheRecipients()
        {
            using (var server = new FakeSmtpServer())
            {
                Configure(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address }, { "SMTPSenderAcc", "engine@mail.example" } });

                // Both recipients travel in one string separated by ";", and the body holds a line
                // break.
                CMailer.sendEmail("ana@mail.example;luis@mail.example", "Case 12 assigned", "Line one\nLine two");

                // Exactly one message for two recipients: a single SMTP transaction carries both
                // addresses.
                string mail = Assert.Single(server.Messages);
                Assert.Contains("ana@mail.example", mail);
                Assert.Contains("luis@mail.example", mail);
                Assert.Contains("engine@mail.example", mail);
                Assert.Contains("Case 12 assigned", mail);
            }
        }

        // A string array as fourth argument is the attachments form; it used to be taken for the
        // template form and fail casting the array to a work item.
        [Fact]
        public void SendEmailWithAttachmentsSendsTheFiles()
        {
            // The random part of the name keeps concurrent runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), "wfes-attachment-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "attached text");
            try
            {
                using (var server = new FakeSmtpServer())
                {
                    Configure(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address } });

                    CMailer.sendEmail("ana@mail.example", "Report", "See the file", new[] { file });

                    string mail = Assert.Single(server.Messages);
                    // The attachment's file name, not its full path, is what shows up in the
                    // stored message text.
                    Assert.Contains(Path.GetFileName(file), mail);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SendEmailDoesNothingWhenMailIsDisabled()
        {
            using (var server = new FakeSmtpServer())
            {
                Configure(new Hashtable { { "EnableEmail", "false" }, { "SMTPServer", server.Address } });

                CMailer.sendEmail("ana@mail.example", "Case 12 assigned", "Body");

                Assert.Empty(server.Messages);
            }
        }

        [Fact]
        public void SendEmailWithArgumentsOfNoKnownFormIsRejected()
        {
            // Two numbers after the recipient match none of the accepted shapes, so the call needs
            // neither a server nor settings to be rejected.
            Assert.Throws<ArgumentException>(() => CMailer.sendEmail("ana@mail.example", 12, 3));
        }
    }
}

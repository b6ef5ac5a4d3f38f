using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PrireNor.WFES.Messaging;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.MessageTemplate;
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
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(settings);
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        [Fact]
        public void SendEmailDeliversTheMessageToTheRecipients()
        {
            using (var server = new FakeSmtpServer())
            {
                Configure(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address }, { "SMTPSenderAcc", "engine@mail.example" } });

                CMailer.sendEmail("ana@mail.example;luis@mail.example", "Case 12 assigned", "Line one\nLine two");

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
            string file = Path.Combine(Path.GetTempPath(), "wfes-attachment-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "attached text");
            try
            {
                using (var server = new FakeSmtpServer())
                {
                    Configure(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address } });

                    CMailer.sendEmail("ana@mail.example", "Report", "See the file", new[] { file });

                    string mail = Assert.Single(server.Messages);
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

        // A template given by its number, without a work item (here with no key of a root entity
        // to fill it from), is filled in from the template's subject and body, as the parse callback
        // sees; it used to be a blank template. This older sender reaches port 25 only, where no
        // server listens here, so the send itself fails.
        [Fact]
        public void SendEmailByTemplateNumberUsesTheTemplatesText()
        {
            var template = new MessageTemplate { Id = Guid.NewGuid(), LegacyId = "12", Mails = { new MailMessageTemplate { Subject = "Case <RadNumber> ready", Body = "Your case is ready." } } };
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Services[typeof(IMetadataManager)] = new Fake<IMetadataManager>().On("GetAll", a => new List<MessageTemplate> { template }).On("GetById", a => template).Object;
            Configure(new Hashtable { { "EnableEmail", "true" } });
            var subjects = new List<string>();
            parseTemplate parse = (sender, e) => subjects.Add(((CMessageTemplate)sender).ResultantSubject);

            Record.Exception(() => CMailer.sendEmail("ana@mail.example", 12, "Claim", DBNull.Value, parse));

            Assert.Equal(new[] { "Case <RadNumber> ready" }, subjects);
        }

        [Fact]
        public void SendEmailWithArgumentsOfNoKnownFormIsRejected()
        {
            Assert.Throws<ArgumentException>(() => CMailer.sendEmail("ana@mail.example", 12, 3));
        }
    }
}

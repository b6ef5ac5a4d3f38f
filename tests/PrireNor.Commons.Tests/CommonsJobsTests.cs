/*
 * Tests four Commons pieces, each in its own class with its own objects: an SMTP client built from
 * a server setting, symmetric encryption round trips with prefix detection, provider-specific
 * update scripts, and create-once insertion into a thread-safe dictionary. The SMTP delivery test
 * writes to a temporary folder that it deletes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PrireNor.Commons.Clients.SMTP;
using PrireNor.Commons.Collections.ThreadSafe;
using PrireNor.Commons.DataBase.ScriptGenerator;
using PrireNor.Commons.DataBase.ScriptGenerator.Model;
using PrireNor.Commons.Encrypt;
using PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm;
using Prirenor.DA.Defs;
using Xunit;

namespace PrireNor.Commons.Tests
{
    public class SendEmailTests
    {
        /// <summary>The mail client is built from the configured server and delivers a message.</summary>
        [Fact]
        public void SmtpClient_FromServerSetting_DeliversMessage()
        {
            // The Guid suffix gives each run its own pickup folder, so the Single() below finds
            // only this test's message.
            var pickup = Path.Combine(Path.GetTempPath(), "prirenor-smtp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pickup);
            try
            {
                SmtpClient client = new SMTPClient().getClientSMTP("http://localhost:2525");
                Assert.Equal("localhost", client.Host);
                Assert.Equal(2525, client.Port);

                // Pickup-directory delivery writes the message to a file instead of connecting, so
                // no SMTP server has to be listening.
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = pickup;
                client.Send(new MailMessage("wf@example.org", "user@example.org", "Task assigned", "Case 42"));

                // Single() fails if the send wrote no file or more than one.
                string mail = File.ReadAllText(Directory.GetFiles(pickup).Single());
                Assert.Contains("Task assigned", mail);
            }
            finally
            {
                // The recursive delete also removes the written message file, and the finally
                // block runs it even when an assertion fails.
                Directory.Delete(pickup, true);
            }
        }

        [Fact]
        public void SmtpClientAuth_DefaultsToPort25AndSetsCredentials()
        {
            // The host has no port, so the client is expected to fall back to 25; the empty
            // password must come back as an empty string, not null.
            SmtpClient client = new SMTPClientAuth().getClientSMTP("mail.example.org", "user", "", true);

            Assert.Equal(25, client.Port);
            Assert.True(client.EnableSsl);
            var credential = (NetworkCredential)client.Credentials;
            Assert.Equal("user", credential.UserName);
            Assert.Equal(string.Empty, credential.Password);
        }
    }

    public class EncryptionTests
    {
        /// <summary>Encryption: data encrypted with a crypt type carries its prefix and decrypts back.</summary>
        [Fact]
        public void SymmetricalAes_RoundTripWithPrefix()
        {
            var util = new EncryptUtil();
            var aes = new SymmetricalAES(util);

            string encrypted = aes.EncryptData("s3cret value");

            Assert.NotEqual("s3cret value", encrypted);
            // The ciphertext carries a prefix that names its crypt type; for the AES class the
            // prefix reads back as CRYPT_4_PRIRENOR.
            Assert.Equal(ECryptType.CRYPT_4_PRIRENOR, util.GetEncryptionPrefix(encrypted));
            Assert.Equal("s3cret value", aes.DecryptData(encrypted));
        }

        /// <summary>Bytes encrypted with a crypt type are known by their prefix and decrypt back.</summary>
        [Fact]
        public void SymmetricalAesAndDes_BytesRoundTripWithPrefix()
        {
            var util = new EncryptUtil();
            var data = Encoding.UTF8.GetBytes("s3cret value");

            // Both ciphers share one EncryptUtil, and the byte overloads are checked only through
            // IsEncrypted, not a specific crypt type.
            foreach (EncryptBase cipher in new EncryptBase[] { new SymmetricalAES(util), new SymmetricalDES(util) })
            {
                byte[] encrypted = cipher.EncryptData(data);

                Assert.True(util.IsEncrypted(encrypted));
                // Assert.Equal on byte arrays compares them element by element.
                Assert.Equal(data, cipher.DecryptData(encrypted));
            }
        }

        [Fact]
        public void PlainText_IsNotTakenForEncrypted()
        {
            var util = new EncryptUtil();
            Assert.False(util.IsEncrypted("plain text"));
            Assert.Equal(ECryptType.NONE, util.GetEncryptionPrefix("plain text"));
        }
    }

    public class ScriptGenerationTests
    {
        /// <summary>
        /// Builds one update of CONTENT on dbo.WFCASE where ID is 7; only the value differs between
        /// tests.
        /// </summary>
        private static Update MakeUpdate(object value)
        {
            return new Update("dbo.WFCASE")
            {
                FieldsToUpdate = new List<Column> { new Column { Name = "CONTENT", Value = value } },
                Condition = new Where { AndConditions = new List<Column> { new Column { Name = "ID", Value = 7 } } }
            };
        }

        /// <summary>DB script generation: updates become provider-specific script lines.</summary>
        [Fact]
        public void GenerateUpdates_SqlServer_QuotesTextAndKeepsSchema()
        {
            string script = GeneratorScript.GenerateUpdates(EProviderType.SqlServer, new List<Update> { MakeUpdate("it's") });

            // The single quote in "it's" is doubled to 'it''s', and each script line ends with
            // CRLF.
            Assert.Equal("UPDATE dbo.WFCASE SET CONTENT = 'it''s' WHERE ID = 7;\r\n", script);
        }

        [Fact]
        public void GenerateUpdates_Oracle_PutsJsonIntoAClobVariableAndDropsSchema()
        {
            // A JObject value goes into a CLOB variable inside an anonymous block, and the "dbo."
            // schema prefix is dropped.
            string script = GeneratorScript.GenerateUpdates(EProviderType.Oracle, new List<Update> { MakeUpdate(JObject.Parse("{\"a\":1}")) });

            Assert.StartsWith("DECLARE str_Content CLOB;", script);
            Assert.Contains("str_Content := '{\"a\":1}';", script);
            Assert.Contains("UPDATE WFCASE SET CONTENT = str_Content WHERE ID = 7;", script);
            Assert.EndsWith(" END;", script);
        }
    }

    public class LockTests
    {
        /// <summary>Locks: concurrent callers of a missing key share one value made once.</summary>
        [Fact]
        public void AddIfNotExistsSafe_CreatesTheValueOnceUnderConcurrency()
        {
            var dictionary = new CThreadSafeDictionary<string, object>();
            int created = 0;

            // Sixteen parallel callers request the same missing key; the 20 ms sleep in the
            // factory widens the window in which they race.
            var values = Enumerable.Range(0, 16).AsParallel().Select(i => dictionary.AddIfNotExistsSafe("key", () =>
            {
                Interlocked.Increment(ref created);
                Thread.Sleep(20);
                return new object();
            })).ToList();

            // Interlocked keeps the count exact, so 1 proves the factory ran once, and every
            // caller must get the same object reference.
            Assert.Equal(1, created);
            Assert.All(values, v => Assert.Same(values[0], v));
        }
    }
}

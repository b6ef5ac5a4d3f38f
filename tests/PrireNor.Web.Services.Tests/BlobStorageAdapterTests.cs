/*
 * Checks the blob storage adapter, which is created from its full type name over fake factory,
 * event-log and authentication services. Adapter points the factory's GetInstance at the test's
 * fake store. It also records every logged error in _log as its arguments joined with '|'. The
 * delete theory checks that the caller's workaround runs only when the store's own delete answers
 * false. The upload test checks that a store exception is logged once, with the user id, file name
 * and byte count, and then reaches the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.BlobStorage;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.CloudStorage;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Case files kept in the blob store: the adapter hands each operation to the store the
    /// factory builds; a delete the store refuses falls back to the caller's workaround; a
    /// failed operation is logged with the user and rethrown.
    /// </summary>
    public class BlobStorageAdapterTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with an empty log.
        /// </summary>
        private readonly List<string> _log = new List<string>();

        private ICloudStorageAdapter Adapter(Fake<IBlobStorageService> store)
        {
            // Settings are ensured before the adapter is created, and every test goes through this
            // helper.
            WebServices.EnsureSettings();
            var factory = new Fake<IBlobStorageServiceFactory>().On("GetInstance", a => store.Object);
            var log = new Fake<IEventLogService>().On("WriteErrorInEventLog", a => { _log.Add(string.Join("|", a)); return null; });
            // User id 42 is the number the upload test expects to find in the log entry as "user
            // #42".
            var credential = new Fake<ICredential>().On("get_UserId", a => 42);
            var authentication = new Fake<IAuthenticationService>().On("LoadCredential", a => credential.Object);
            return WebServices.Create<ICloudStorageAdapter>("PrireNor.Web.Services.Rest.BlobStorage.BlobStorageAdapter",
                factory.Object, log.Object, authentication.Object);
        }

        /// <summary>
        /// Each row is the store's answer, the workaround's answer and the expected result: a
        /// stored delete wins outright, a refused one takes the workaround's answer, and two
        /// refusals give false.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(false, true, true)]
        [InlineData(false, false, false)]
        public void A_delete_the_store_refuses_falls_back_to_the_workaround(bool stored, bool workaround, bool expected)
        {
            var store = new Fake<IBlobStorageService>().On("DeleteBlob", a => stored);
            bool workaroundRan = false;

            bool result = Adapter(store).DeleteBlob("file-1", () => { workaroundRan = true; return workaround; });

            Assert.Equal(expected, result);
            // The workaround must run exactly when the store refuses, and never after a successful
            // delete.
            Assert.Equal(!stored, workaroundRan);
        }

        [Fact]
        public void A_failed_upload_is_logged_with_the_user_and_rethrown()
        {
            var store = new Fake<IBlobStorageService>().On("UploadBlob", a => throw new IOException("container gone"));

            // The 10-byte stream is what makes the logged size read "Size: 10 bytes".
            var error = Assert.Throws<IOException>(() => Adapter(store).UploadBlob(new MemoryStream(new byte[10]), "file-1", "a.pdf"));

            Assert.Equal("container gone", error.Message);
            var entry = Assert.Single(_log);
            Assert.Contains("File upload operation failed for user #42.", entry);
            Assert.Contains("Filename: a.pdf", entry);
            Assert.Contains("Size: 10 bytes", entry);
        }
    }
}

/*
 * Wraps a storage service obtained from a factory behind ICloudStorageAdapter, configuring it from
 * application settings when the adapter is built. Each storage operation forwards to that service.
 * On any exception it loads the current user's credential, writes an error entry with the
 * operation's start and end times, and rethrows the original exception. Delete and download accept
 * an optional fallback that runs only when the service reports no result. Retry settings pass
 * through ValueOrDefault, which keeps a default whenever a value is empty or cannot be parsed.
 */
using Prirenor.Settings;
using PrireNor.Web.Interfaces.CloudStorage;
using Prirenor.BlobStorage;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using System;
using System.Collections.Generic;
using System.IO;
using PrireNor.Authentication.Service;

namespace PrireNor.Web.Services.Rest.BlobStorage
{
    /// <summary>
    /// Marked transient for the injection container. Since the constructor reads the settings, each
    /// constructed adapter reflects the settings as they are when it is created.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class BlobStorageAdapter : ICloudStorageAdapter
    {
        /// <summary>
        /// Created once per adapter by the factory, and every operation below goes through it.
        /// </summary>
        private readonly IBlobStorageService _azureBlobStorageService;
        private readonly IEventLogService _logService;
        /// <summary>
        /// Used only inside the failure handlers, to put the current user's id in the logged error.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        public BlobStorageAdapter(
            IBlobStorageServiceFactory blobStorageServiceFactory,
            IEventLogService logService,
            IAuthenticationService authenticationService)
        {
            // An empty or missing setting becomes null, which leaves the choice to the service;
            // for example, "8" gives 8. A non-numeric value makes int.Parse throw, so construction
            // fails.
            var parallelThreads = !string.IsNullOrEmpty(CSettingsFactory.Settings["BlobStorageParallelThreads"]) ? (int?)int.Parse(CSettingsFactory.Settings["BlobStorageParallelThreads"]) : null;
            var blockSizeInBytes = !string.IsNullOrEmpty(CSettingsFactory.Settings["BlobStorageBlockSizeInBytes"]) ? (int?)int.Parse(CSettingsFactory.Settings["BlobStorageBlockSizeInBytes"]) : null;
            // Built before the factory call because the lambda below returns this already-computed
            // object.
            var retryPolicyConfiguration = BuildRetryPolicyConfiguration(CSettingsFactory.Settings);

            this._logService = logService;
            this._authenticationService = authenticationService;
            // The connection string and container name lambdas read the settings each time they
            // are invoked, while the other three return the values fixed above. The lambda
            // parameters are ignored.
            this._azureBlobStorageService = blobStorageServiceFactory.GetInstance(
                BlobStorageTypes.AzureFileStorage,
                (ConnectionString) => CSettingsFactory.Settings["BlobStorageConnectionString"],
                (ContainerName) => CSettingsFactory.Settings["BlobStorageContainerName"],
                (ParallelThreads) => parallelThreads,
                (BlockSizeInBytes) => blockSizeInBytes,
                (RetryPolicyConfiguration) => retryPolicyConfiguration);
        }

        public bool IsStorageAvailable()
        {
            return this._azureBlobStorageService.IsBlobStorageAvailable();
        }

        /// <summary>
        /// An explicit interface implementation, so callers reach it only through an
        /// ICloudStorageAdapter reference.
        /// </summary>
        void ICloudStorageAdapter.UploadBlob(Stream fileContents, string fileId, string filename)
        {
            // Taken before the call so that the log can show how long the failing operation ran.
            DateTime operationStart = DateTime.Now;
            try
            {
                this._azureBlobStorageService.UploadBlob(fileId, filename, fileContents);
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;
                // The credential is loaded only on failure, so a successful upload makes no
                // authentication call.
                var credential = _authenticationService.LoadCredential();

                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("File upload operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tId: " + fileId + "\n"
                    + "\t Filename: " + filename + "\n"
                    + "\t Message: " + ex.Message + "\n"
                    + string.Format("\tSize: {0} bytes", fileContents.Length) + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + PrireNor.Defs.UtilServer.ExtractException(ex) + "'");
                // A bare throw rethrows the same exception with its stack trace after logging, so
                // callers still see the failure.
                throw;
            }
        }

        bool ICloudStorageAdapter.DeleteBlob(string fileId, Func<bool> workaroundDeleteFunc)
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                var result = this._azureBlobStorageService.DeleteBlob(fileId);
                // The fallback runs only when the service returned false and a fallback was given,
                // and its result replaces false. For example, false from the service and true from
                // the fallback returns true. An exception in the fallback is logged and rethrown
                // like one from the service.
                if (!result && workaroundDeleteFunc != null)
                {
                    result = workaroundDeleteFunc();
                }

                return result;
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;
                var credential = _authenticationService.LoadCredential();

                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("File delete operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tId: " + fileId + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        /// <summary>
        /// Returns the service's answer directly; unlike delete and download, there is no fallback
        /// path here.
        /// </summary>
        bool ICloudStorageAdapter.ExistsBlob(string fileId)
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                return this._azureBlobStorageService.ExistsBlob(fileId);
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;

                var credential = _authenticationService.LoadCredential();
                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("File delete operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tId: " + fileId + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        MemoryStream ICloudStorageAdapter.DownloadBlob(string fileId, Func<byte[]> workaroundDownloadFunc)
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                // If the service returns a stream of another type, the cast throws, and that
                // exception is logged and rethrown like any other failure.
                var blob = (MemoryStream)this._azureBlobStorageService.DownloadBlob(fileId);
                if (blob == null && workaroundDownloadFunc != null)
                {
                    var blobArray = workaroundDownloadFunc();
                    // Fallback bytes are wrapped in a new MemoryStream. A null array keeps the
                    // result null, so callers must handle null when neither source finds the blob.
                    blob = blobArray != null ? new MemoryStream(blobArray) : null;
                }

                return blob;
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;

                var credential = _authenticationService.LoadCredential();
                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("File download operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tId: " + fileId + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        /// <summary>
        /// Failure handling matches the other operations, but no file id is logged.
        /// </summary>
        public long GetStoredFilesSize()
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                return this._azureBlobStorageService.GetStoredFilesSize();
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;
                var credential = _authenticationService.LoadCredential();

                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("Get Stored Files Size operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        public string GetLargestFile()
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                return this._azureBlobStorageService.GetLargestFile();
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;
                var credential = _authenticationService.LoadCredential();

                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("Get Largest File operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        /// <summary>
        /// fileAmount defaults to -1 and is forwarded unchanged to the service.
        /// </summary>
        public IEnumerable<string> ListStoredFiles(int fileAmount = -1)
        {
            DateTime operationStart = DateTime.Now;
            try
            {
                return this._azureBlobStorageService.ListStoredFiles(fileAmount);
            }
            catch (Exception ex)
            {
                DateTime operationEnd = DateTime.Now;
                var credential = _authenticationService.LoadCredential();

                this._logService.WriteErrorInEventLog(
                    "File Operation Failure",
                    string.Format("List stored files operation failed for user #{0}.", credential.UserId) + "\n"
                    + "\tOperation Start: " + operationStart.ToLongDateString() + " : " + operationStart.ToLongTimeString() + "\n"
                    + "\tOperation End:   " + operationEnd.ToLongDateString() + " : " + operationEnd.ToLongTimeString() + "\n"
                    + " Failure cause :\n" + "'$" + ex.StackTrace + "'");
                throw;
            }
        }

        /// <summary>
        /// Each property goes through ValueOrDefault with its own parser and default:
        /// ExponentialBackoff for the policy type, null for maximum execution time and server
        /// timeout, 2 for MaxAttempts and 4 seconds for DeltaBackoff. The time values are parsed as
        /// whole seconds.
        /// </summary>
        private RetryPolicyConfiguration BuildRetryPolicyConfiguration(CAppSettings s)
        {
            return new RetryPolicyConfiguration()
            {
                RetryPolicyType = ValueOrDefault(s, string.Empty, (st) => (RetryPolicyType)Enum.Parse(typeof(RetryPolicyType), st), RetryPolicyType.ExponentialBackoff),
                MaximumExecutionTime = ValueOrDefault<TimeSpan?>(s, string.Empty, (st) => TimeSpan.FromSeconds(int.Parse(st)), null),
                ServerTimeout = ValueOrDefault<TimeSpan?>(s, string.Empty, (st) => TimeSpan.FromSeconds(int.Parse(st)), null),
                MaxAttempts = ValueOrDefault(s, string.Empty, (st) => int.Parse(st), 2),
                DeltaBackoff = ValueOrDefault(s, string.Empty, (st) => TimeSpan.FromSeconds(int.Parse(st)), TimeSpan.FromSeconds(4)),
            };
        }

        /// <summary>
        /// Returns defaultValue when the named setting is null or empty. Otherwise it applies
        /// getValue, and on any parsing exception it logs the message and still returns
        /// defaultValue. For example, with the MaxAttempts parser, "5" gives 5, while "abc" makes
        /// int.Parse throw, so 2 is kept.
        /// </summary>
        private E ValueOrDefault<E>(CAppSettings settings, string settingName, Func<string, E> getValue, E defaultValue)
        {
            E result = defaultValue;
            if (string.IsNullOrEmpty(settings[settingName]))
            {
                return result;
            }

            try
            {
                // A FormatException or OverflowException from int.Parse, or an ArgumentException
                // from Enum.Parse, is caught below, and result stays at the default.
                result = getValue(settings[settingName]);
            }
            catch (Exception ex)
            {
                // The interpolation uses defaultValue's ToString, so a null default prints as
                // empty text.
                this._logService.WriteErrorInEventLog($"Couldn't parse value for '{settingName}' when setting up upload retry policy, using {defaultValue}. {ex.Message}");
            }

            return result;
        }
    }
}

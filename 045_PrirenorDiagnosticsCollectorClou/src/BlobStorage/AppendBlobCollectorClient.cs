/*
 * Buffers serialized events in memory and writes them in batches to an Azure append blob. The
 * constructor parses the storage settings and creates the container if needed, and any failure
 * there turns Push into a no-op. Push adds each event and a separator to the buffer, and first
 * flushes the buffer when the new event would take it past 10 KB. A flush keeps writing to the
 * current blob while it is under the size limit and was modified recently enough, and otherwise
 * starts a new blob named from the machine, source and current time.
 */
namespace Prirenor.Diagnostics.Collector.Cloud.BlobStorage
{
    using Microsoft.WindowsAzure.Storage;
    using Microsoft.WindowsAzure.Storage.Blob;
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Implementation or Appendblob, the default for cloud applications
    /// </summary>
    public class AppendBlobCollectorClient : ICloudCollectorClient
    {
        /// <summary>
        /// Set only when initialization throws; once true, every pushed event is dropped.
        /// </summary>
        private bool disabledByBadSettingsOrAvailability = false;
        private byte[] IndexMark = Encoding.UTF8.GetBytes("{\"index\":{}}");
        private CloudStorageAccount storageAccount;
        private CloudBlobClient blobClient;
        private CloudBlobContainer container;
        private CloudAppendBlob appendBlob;
        private int blocks;

        /// <summary>
        /// Holds events not yet written; after each flush it is closed and replaced by an empty
        /// stream.
        /// </summary>
        private MemoryStream bufferedevents = new MemoryStream();

        public AppendBlobCollectorClient()
        {
            InitializeClient();            
        }

        private void InitializeClient()
        {

            try
            {
                storageAccount = CloudStorageAccount.Parse(DiagnosticsSettings.BlobStorageAccountConnection);
                blobClient = storageAccount.CreateCloudBlobClient();
                container = blobClient.GetContainerReference(DiagnosticsSettings.TargetBlobContainerName);
                container.CreateIfNotExists();
            }
            catch (Exception e)
            { 
                // The exception is swallowed, so the client stays usable by callers but inert.
                disabledByBadSettingsOrAvailability = true;
                Prirenor.UtilCommon.UtilCommons.WriteErrorInEventLog(
                    "Bad Prirenor Diagnostics Configuration.  The diagnostics collector is configured to use an APPENDBLOB (default for cloud projects) as default storage but no connection string or blob container has been specified.  Please add the key 'DiagnosticsBlobStorageAccount' with a valid value and setup the Blob container name in the key 'DiagnosticsTargetBlobContainerName'.");
            }

        }

        public void Push(byte[] evt)
        {
            if (disabledByBadSettingsOrAvailability)
                return;

            // The check runs before the new event is written, so the buffer is flushed without it:
            // with 10,000 bytes buffered and a 300-byte event, 10,300 > 10,240, so the 10,000
            // bytes are appended and the 300 bytes start the next buffer.
            if (bufferedevents.Length + evt.Length > 10 * 1024) //NO MORE THAN 10 KB for each record bulk operation
            {
                // The current blob is reused while its length is within LoggingSizeLimit and it
                // has no last-modified time or was modified within LoggingTime minutes.
                if (appendBlob != null && appendBlob.Properties.Length <= DiagnosticsSettings.LoggingSizeLimit && (!appendBlob.Properties.LastModified.HasValue ||
                    (DateTimeOffset.Now.Subtract(appendBlob.Properties.LastModified.Value).TotalMinutes <= DiagnosticsSettings.LoggingTime)))
                {
                    //Append to the same stream
                }
                else
                {
                    //Create an unique unique to handle bursts
                    var newappendblob = DiagnosticsSettings.MachineName + "-" + DiagnosticsSettings.SourceTypePrefix + "-SID" + DiagnosticsSettings.SourceID + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    appendBlob = container.GetAppendBlobReference(newappendblob + ".log");
                    // CreateOrReplace creates an empty blob, replacing any existing blob with the
                    // same name.
                    appendBlob.CreateOrReplace();
                }

                //Do the buffered bulk
                var data = bufferedevents.ToArray();
                appendBlob.AppendFromByteArray(data, 0, data.Length);

                bufferedevents.Close();

                bufferedevents = new MemoryStream();
            }

            bufferedevents.Write(evt, 0, evt.Length);
            // Each event is followed by BreakBytes, so appended data is a run of separated
            // records.
            bufferedevents.Write(DiagnosticsSettings.BreakBytes, 0, DiagnosticsSettings.BreakBytes.Length);

        }
    }
}

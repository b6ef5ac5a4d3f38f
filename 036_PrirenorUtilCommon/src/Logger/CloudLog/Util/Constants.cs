/*
 * Shared date formats, Table Storage URL parts, and timing and batch-size values for the cloud
 * logger.
 */
namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    public class Constants
    {
        public const string dateStorageFormat = "yyyy-MM-dd";
        /// <summary>
        /// "HH" is the 24-hour clock, so 01:00 and 13:00 format differently.
        /// </summary>
        public const string timeStorageFormat = "HH:mm:ss";
        public const string dateTimeStorageFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// {0} precedes ".table.", {1} follows it, and {2} is the resource path, such as Tables or
        /// $batch.
        /// </summary>
        public const string urlBaseAzureTableStorage = "https://{0}.table.{1}/{2}";
        public const string pathbatchAzureTableStorage = "$batch";
        public const string pathTablesAzureTableStorage = "Tables";
        public const string endpointSuffixCommercialTableStorage = "core.windows.net";
        public const string batchResourceName = "$batch";
        public const int delayTimerProcessQueue = 10000;
        public const int delayQueueTooManyItems = 500;
        /// <summary>
        /// Run flushes trace details early once this many are queued.
        /// </summary>
        public const int countProcessBlock = 100;
    }
}

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    public class Constants
    {
        public const string dateStorageFormat = "yyyy-MM-dd";
        /// <summary>
        /// "hh" is the 12-hour clock with no AM/PM marker, so 01:00 and 13:00 format the same way.
        /// </summary>
        public const string timeStorageFormat = "hh:mm:ss";
        public const string dateTimeStorageFormat = "yyyy-MM-dd hh:mm:ss";
        /// <summary>
        /// The placeholders are the account, the endpoint suffix and the resource path, for example
        /// account.table.core.windows.net/Tables.
        /// </summary>
        public const string urlBaseAzureTableStorage = "https://{0}.table.{1}/{2}";
        public const string pathbatchAzureTableStorage = "$batch";
        public const string pathTablesAzureTableStorage = "Tables";
        public const string endpointSuffixCommercialTableStorage = "core.windows.net";
        public const string batchResourceName = "$batch";
        public const int delayTimerProcessQueue = 10000;
        public const int delayQueueTooManyItems = 500;
        public const int countProcessBlock = 100;
    }
}

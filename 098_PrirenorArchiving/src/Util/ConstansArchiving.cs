namespace Prirenor.Archiving.Util
{
    /// <summary>
    /// This class has the common constants and values used in the application
    /// </summary>
    public static class ConstansArchiving
    {
        /// <summary>
        /// Log file name used when none is configured.
        /// </summary>
        public const string DefaultLogName = "ArchivingApplicationLog.txt";
    }
}

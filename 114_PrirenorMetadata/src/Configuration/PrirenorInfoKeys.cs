namespace Prirenor.Metadata.Configuration
{
    /// <summary>
    /// Keys of the product information values.
    /// </summary>
    public enum PrirenorInfoKeys
    {
        /// <summary>Scheduler mode; "2" is the distributed (Hangfire) scheduler.</summary>
        SchedulerMode,
        /// <summary>Operation mode of the clean cases data job (0 off, 2 on line).</summary>
        CleanCasesDataInDowntimeMode,
        /// <summary>Build number of the database.</summary>
        DBBuild,
        /// <summary>Service pack of the database.</summary>
        ServicePack
    }
}

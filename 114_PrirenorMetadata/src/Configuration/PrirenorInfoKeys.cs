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
        ServicePack,
        /// <summary>Type of this environment, an EnvironmentType name.</summary>
        EnvironmentType,
        /// <summary>Name of the project.</summary>
        PROJECTNAME,
        /// <summary>Type of the installation; the remote cache (050) compares it with "2".</summary>
        PrirenorType
    }
}

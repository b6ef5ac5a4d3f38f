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
        PrirenorType,
        /// <summary>Whether cases are created asynchronously; the service invokator (039) reads it.</summary>
        AsyncCaseGeneration,
        /// <summary>Installed scheduler version; "2" picks the job scheduler (Hangfire), anything else the legacy one (047).</summary>
        SchedulerVersion,
        /// <summary>Which scheduler agent runs the asynchronous ECM uploads (047).</summary>
        SchedulerAgentOption,
        /// <summary>Type of the scheduler installation; the bot jobs (047) read it.</summary>
        SchedulerType,
        /// <summary>Type of the server; the asynchronous close (047) reads it.</summary>
        ServerType,
        /// <summary>Analytics manager version; "2" picks the job scheduler for closing work items (047).</summary>
        ANALYTICS_MANAGER_VERSION,
        /// <summary>Whether the delete-scheduled-jobs step of the asynchronous close is only emulated (047).</summary>
        EmulateDeleteScheduledJobsStep,
        /// <summary>Name of the machine that processes the triggers (047).</summary>
        MachineName,
        /// <summary>Version of the database (047's internal jobs).</summary>
        DataBaseVersion,
        /// <summary>Id of the server provider; the LDAP synchronisation (047) reads it.</summary>
        ServerProviderId,
        // Keys 035 (the entity manager) reads.
        EnvironmentName,
        Environmentvalue,
        RuleExecutionLocation,
        // Keys 017 (the workflow engine) reads.
        BackgroundJobExecutionType,
        MultitenancyScope,
        SchedulerNodesEnabled,
        SchedulerCreationStrategy,
        ConnectionMode,
        SchedulerSynchronizationMode,
        SchedulerExecutionServiceType,
        WindowsAgentBotsIncluded
    }
}

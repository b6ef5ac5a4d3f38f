/*
 * Configures the logging module for the injection container. It first registers the default
 * interface implementations found in this assembly's PrireNor.Log namespace, then builds one
 * instance of each log service and registers it as a fixed instance. Each service comes from
 * BuildLogger, which uses the Azure Table Storage data-access class when a connection string is
 * configured and that class constructs without error, and otherwise the local one. Eight services
 * share one storage setting and fall back to LocalSQL classes; the performance log reads its own
 * setting and falls back to a LocalFile class.
 */
namespace PrireNor.Log
{
    using Prirenor.Injection.Registration;
    using Prirenor.Injection.ServiceLocator;

    using System;

    using Prirenor.Settings;
    using LanguageExt;

    using static LanguageExt.Prelude;

    using Microsoft.WindowsAzure.Storage;
    using Microsoft.WindowsAzure.Storage.Table;

    using AuthLogServiceLocal = PrireNor.Log.DA.LocalSQL.AuthLogDA;
    using EntityLogServiceLocal = PrireNor.Log.DA.LocalSQL.EntityLogDA;
    using CaseLogServiceLocal = PrireNor.Log.DA.LocalSQL.CaseLogDA;
    using JobLogServiceLocal = PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA;
    using AssignationLogServiceLocal = PrireNor.Log.DA.LocalSQL.Assignation.AssignationLogDA;
    using ReAssignLogServiceLocal = PrireNor.Log.DA.LocalSQL.Assignation.ReAssignLogDA;
    using TransitionLogServiceLocal = PrireNor.Log.DA.LocalSQL.Assignation.TransitionLogDA;
    using ExtendedLogServiceLocal = PrireNor.Log.DA.LocalSQL.Extended.ExtendedLogDA;

    using AuthLogServiceAzure = PrireNor.Log.DA.Azure.Authentication.AuthLogDA;
    using EntityLogServiceAzure = PrireNor.Log.DA.Azure.Entity.EntityLogDA;
    using CaseLogServiceAzure = PrireNor.Log.DA.Azure.CaseLog.CaseLogDA;
    using JobLogServiceAzure = PrireNor.Log.DA.Azure.Jobs.JobLogDA;
    using AssignationLogServiceAzure = PrireNor.Log.DA.Azure.Assignation.AssignationLogDA;
    using ReAssignLogServiceAzure = PrireNor.Log.DA.Azure.Assignation.ReAssignLogDA;
    using TransitionLogServiceAzure = PrireNor.Log.DA.Azure.Assignation.TransitionLogDA;
    using ExtendedLogServiceAzure = PrireNor.Log.DA.Azure.Extended.ExtendedLogDA;

    using PerformanceLogServiceAzure = PrireNor.Log.DA.Azure.Performance.PerformanceLogDA;
    using PerformanceLogServiceLocal = PrireNor.Log.DA.LocalFile.PerformanceLogDA;

    /// <summary>
    /// A class for configuring the Logger module
    /// </summary>
    public class LoggerModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var typeInAssembly = typeof(LoggerModule);

            // Registration is restricted to this type's assembly and namespace; the explicit
            // RegisterInstance calls below come after this scan.
            binder.RegisterDefaultInterfaceImplementations(typeInAssembly.Assembly, typeInAssembly.Namespace);

            BuildAndBindLoggerInstances(binder);
        }

        private static void BuildAndBindLoggerInstances(IBinder binder)
        {
            // Optional yields None when the setting is null, which selects the local
            // implementation; a value that is not null, even an empty or malformed one, is passed
            // on to CloudStorageAccount.Parse.
            var commonsLogServiceConnectionString = Optional(CSettingsFactory.Settings["Cloud_LS_StorageConnectionString"]);
            // This is a separate setting, so performance entries can go to a different storage
            // account, or stay local, independently of the other logs.
            var commonsPerformanceLogServiceConnectionString = Optional(CSettingsFactory.Settings["Cloud_LS_PerformanceLogConnectionString"]);

            // The local fallback object is an ordinary argument, so it is constructed on every
            // call even when the Azure one is chosen.
            var authLogger = BuildLogger<AuthLogService>(
                commonsLogServiceConnectionString,
                (ct) => new AuthLogServiceAzure(ct),
                new AuthLogServiceLocal());

            binder.RegisterInstance<AuthLogService>(authLogger);

            var entityLogger = BuildLogger<EntityLogService>(
                commonsLogServiceConnectionString,
                (ct) => new EntityLogServiceAzure(ct),
                new EntityLogServiceLocal());

            binder.RegisterInstance<EntityLogService>(entityLogger);

            var caseLogger = BuildLogger<CaseLogService>(
                commonsLogServiceConnectionString,
                (ct) => new CaseLogServiceAzure(ct),
                new CaseLogServiceLocal());

            binder.RegisterInstance<CaseLogService>(caseLogger);

            var jobLogger = BuildLogger<Loggers.Jobs.JobLogService>(
                commonsLogServiceConnectionString,
                (ct) => new JobLogServiceAzure(ct),
                new JobLogServiceLocal());

            binder.RegisterInstance<Loggers.Jobs.JobLogService>(jobLogger);

            var assignationLogger = BuildLogger<Loggers.Assignation.AssignationLogService>(
                commonsLogServiceConnectionString,
                (ct) => new AssignationLogServiceAzure(ct),
                new AssignationLogServiceLocal());

            binder.RegisterInstance<Loggers.Assignation.AssignationLogService>(assignationLogger);

            var reAssignLogger = BuildLogger<Loggers.Assignation.ReAssignLogService>(
                commonsLogServiceConnectionString,
                (ct) => new ReAssignLogServiceAzure(ct),
                new ReAssignLogServiceLocal());

            binder.RegisterInstance<Loggers.Assignation.ReAssignLogService>(reAssignLogger);

            var transitionLogger = BuildLogger<Loggers.Assignation.TransitionLogService>(
                commonsLogServiceConnectionString,
                (ct) => new TransitionLogServiceAzure(ct),
                new TransitionLogServiceLocal());

            binder.RegisterInstance<Loggers.Assignation.TransitionLogService>(transitionLogger);

            var extendedLogger = BuildLogger<Loggers.Extended.ExtendedLogService>(
                commonsLogServiceConnectionString,
                (ct) => new ExtendedLogServiceAzure(ct),
                new ExtendedLogServiceLocal());

            binder.RegisterInstance<Loggers.Extended.ExtendedLogService>(extendedLogger);

            var performanceLogger = BuildLogger<Loggers.PerformanceLogService>(
                commonsPerformanceLogServiceConnectionString,
                (ct) => new PerformanceLogServiceAzure(ct),
                new PerformanceLogServiceLocal());

            binder.RegisterInstance<Loggers.PerformanceLogService>(performanceLogger);
        }

        /// <summary>
        /// T is the service type under which the result is registered; loggerBuildFunction receives
        /// the CloudTableClient created from the connection string.
        /// </summary>
        private static T BuildLogger<T>(Option<string> azureTablesConnectionString,
            Func<CloudTableClient, T> loggerBuildFunction, T defaultInstance)
        {
            // Parse runs outside the Try below, so a connection string it rejects throws out of
            // Configure instead of falling back to the local instance.
            var cloudTableClient = azureTablesConnectionString
                .Map(c => CloudStorageAccount.Parse(c).CreateCloudTableClient());

            // Try captures any exception from the Azure constructor, and IfFail replaces the
            // result with defaultInstance, so a failing Azure logger degrades silently to the
            // local one.
            var primaryLogger = cloudTableClient.Map(ct => Try(() => loggerBuildFunction(ct)).IfFail(defaultInstance));

            // With no connection string the Option is None, and defaultInstance is returned.
            var logger = primaryLogger.IfNone(() => defaultInstance);

            return logger;
        }
    }
}

/*
 * Carries everything a replication run needs to know about where the data comes from. It holds the
 * database configuration, the provider's catalog, assembly and class names, the provider's custom
 * settings for the current environment, and the replication class's assembly, names and assembly
 * id. BuildInstance fills it from the metadata manager by starting at the job. It loads the
 * provider through job.ParentId, then the provider class through the provider's Class, then that
 * class's assembly through its ParentId. On a separate branch it loads the replication class
 * through job.AssemblyClass and then its assembly. All values are set once; only RepAssemblyGuid
 * is assigned after construction.
 */
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler.Replication;
using FixedEnvironmentType = Prirenor.Metadata.Configuration.Environment.EnvironmentType;
using Prirenor.Metadata.Assembly;
using PrireNor.EntityManager.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.EntityManager.Replication
{
    public sealed class ReplicationEntityParameters
    {
        /// <summary>
        /// The parameters are positional and several of them are strings, so swapping two names
        /// compiles without error. Keep the order in step with the call in BuildInstance.
        /// </summary>
        public ReplicationEntityParameters(CConfiguration configuration, string repProviderName, string repAssmProvName, string classProvName, System.Collections.Generic.Dictionary<string, string> provMetadata, string repAsmsName, string repClassName, string repFullClsName)
        {
            this.Configuration = configuration;
            this.RepProviderName = repProviderName;
            this.RepAssmProvName = repAssmProvName;
            this.ClassProvName = classProvName;
            this.ProviderMetadata = provMetadata;
            this.RepAsmsName = repAsmsName;
            this.RepClassName = repClassName;
            this.RepFullClsName = repFullClsName;
        }

        public CConfiguration Configuration { get; private set; }
        public string RepAssmProvName { get; private set; }
        public string RepProviderName { get; private set; }
        public string ClassProvName { get; private set; }

        public string RepAsmsName { get; private set; }
        public System.Collections.Generic.Dictionary<string, string> ProviderMetadata { get; private set; }
        public string RepClassName { get; private set; }
        public string RepFullClsName { get; private set; }
        /// <summary>
        /// Set through the object initializer to the replication class's ParentId, which is the
        /// same id used to load replicationAssm.
        /// </summary>
        public System.Guid RepAssemblyGuid { get; internal set; }

        internal static ReplicationEntityParameters BuildInstance(CConfiguration configuration, Job job)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException when the environment
            // string is not a member name of the enum.
            FixedEnvironmentType currentEnv = (FixedEnvironmentType)System.Enum.Parse(typeof(FixedEnvironmentType), PrirenorInfoUtil.GetEnvironment());
            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            // Each ParentId.Value in this chain throws InvalidOperationException when that id is
            // null, for example a job without a parent.
            var replicationProvider = metadataManager.GetById<Prirenor.Metadata.Provider.Provider>(job.ParentId.Value, Prirenor.Metadata.LoadType.NoRelations);
            var replicationProviderClass = metadataManager.GetById<AssemblyClass>(replicationProvider.Class, Prirenor.Metadata.LoadType.NoRelations);
            var replicationProviderAssm = metadataManager.GetById<Assembly>(replicationProviderClass.ParentId.Value, Prirenor.Metadata.LoadType.NoRelations);

            var replicationClass = metadataManager.GetById<AssemblyClass>(job.AssemblyClass, Prirenor.Metadata.LoadType.NoRelations);
            var replicationAssm = metadataManager.GetById<Assembly>(replicationClass.ParentId.Value, Prirenor.Metadata.LoadType.NoRelations);

            return new ReplicationEntityParameters(
                configuration,
                replicationProvider.CatalogName,
                replicationProviderAssm.CatalogName,
                replicationProviderClass.FullName,
                replicationProvider.Environments.Find(x => x.EnvironmentName == currentEnv).Customs,
                replicationAssm.CatalogName,
                replicationClass.CatalogName,
                replicationClass.FullName)
            {
                RepAssemblyGuid = replicationClass.ParentId.Value,
            };
        }
    }
}

/*
 * Reads the entity's rows from its external source into EntityData. Catalog names and the assembly
 * id from the parameters identify a custom provider data-access class, which then wraps a
 * replication data-access class. That class's GetEntity receives the entity's external source, all
 * attribute external sources, the source filter and the timeout. Both objects are disposed when
 * the read finishes, the inner one first.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using Services;

    /// <summary>
    /// </summary>
    internal class GetEntityDataFromExternalSource : CommandBase<EntityDataModel> {
        /// <summary>
        /// </summary>
        /// <param name="commandModel"></param>
        public GetEntityDataFromExternalSource(EntityDataModel commandModel) : base(commandModel) {}

        /// <summary>
        /// </summary>
        public override void Execute() {
            ReplicationEntityParameters parameters = CommandModel.Parameters;
            CEntity entity = CommandModel.Entity;
            // The provider metadata XML is parsed before tracing starts, so a parsing failure ends
            // the command before any trace entry is written.
            var customAssemblyMetadata = CEMUtil.GetMetadataFromXML(parameters.ProviderMetadata);

            var trace = CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info)
                ? new TracerWrapper(CommandModel.MainTrace)
                : null;
            if (trace != null) trace.StartTracing("Getting Data from External Source for Entity:" + entity.DisplayName);
            
            var providerClass = new Prirenor.Metadata.Provider.Provider {CatalogName = parameters.RepProviderName};
            var assembly = new Prirenor.Metadata.Assembly.Assembly
            {CatalogName = parameters.RepAssmProvName, Id = parameters.RepAssemblyGuid};
            var customerProviderClass = new Prirenor.Metadata.Assembly.AssemblyClass {CatalogName = parameters.ClassProvName};
            using (var dataProviderDa = CEntityAssemblyManager.GetCustomProviderDAClass(providerClass, assembly,
                customerProviderClass, customAssemblyMetadata)) {
                using (var da = CEntityAssemblyManager.GetCustomReplicationDAClass(dataProviderDa,
                    parameters.RepProviderName, parameters.RepAsmsName, parameters.RepClassName,
                    parameters.RepFullClsName, entity.EntityMetadata)) {
                    // Unlike in the other commands, the setting is passed on as read, so an unset
                    // value reaches GetEntity as 0 rather than -1.
                    var timeout = Prirenor.Settings.CAppSettingsExtensions.GetValue<int>(Prirenor.Settings.CSettingsFactory.Settings, "ReplicationTimeout", 0);
                    CommandModel.EntityData = da.GetEntity(entity.ExternalSource, entity.AllAttributeExternalSources,
                        entity.ExternalSourceFilter, timeout);
                }
            }
            // The row count comes from the first table of the returned DataSet.
            if (trace != null) trace.EndTracing("(" + CommandModel.EntityData.Tables[0].Rows.Count + ") rows found");
        }
    }
}

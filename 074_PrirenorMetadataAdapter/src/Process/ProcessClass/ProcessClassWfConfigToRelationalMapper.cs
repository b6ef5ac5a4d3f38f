/*
 * Builds the workflow configuration row for a process class from its catalog object and JSON. The
 * logging flags are fixed on, and the alarm and notification flags come from the JSON. The class
 * id and the config id are resolved through the relation-id service, and the filled row is
 * returned.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.ProcessClass
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessClassWfConfigToRelationalMapper : IProcessClassWfConfigToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;

        public ProcessClassWfConfigToRelationalMapper(IRelationGuidId relationGuidId)
        {
            _relationGuidId = relationGuidId;
        }

        public WfConfigRelational BuildProcessClassCatalogObjectToWfConfigRelational(WfConfigRelational relationalObject, MetaDataCatalogObject metadataObjectAdapter, IJsonObject processClassJsonObject)
        {
            // A row that is passed in is updated in place and returned; null gives a new row, so
            // the return value is the one to use.
            var wfConfigRelational = relationalObject ?? new WfConfigRelational();
            return MapJObjectToWfConfigRelational(metadataObjectAdapter, processClassJsonObject, wfConfigRelational);
        }

        private WfConfigRelational MapJObjectToWfConfigRelational(MetaDataCatalogObject processClassCatalog, IJsonObject processClassJsonObject, WfConfigRelational wfConfigRelational)
        {
            wfConfigRelational.enableTaskLogging = true;
            wfConfigRelational.enablePropertyLogging = true;
            wfConfigRelational.enableTaskLogging = true;

            // Both flags are read from the top level of the process class JSON.
            wfConfigRelational.enableAlarms = processClassJsonObject.GetPropertyValue<bool>("enableAlarms");
            wfConfigRelational.enableNotifications = processClassJsonObject.GetPropertyValue<bool>("enableNotifications");
            wfConfigRelational.idWfClass = _relationGuidId.GetId(processClassCatalog.Id.Value, TableType.WfClass);
            wfConfigRelational.dplyWfConfig = processClassCatalog.MetadataState ?? 0;

            // A row with no Guid gets a new random one, while a row that already has a Guid keeps
            // it, and with it the same id, when it is mapped again.
            if (wfConfigRelational.guidWfConfig == System.Guid.Empty)
            {
                wfConfigRelational.guidWfConfig = System.Guid.NewGuid();
            }
            // This step must follow the Guid step, since the id is resolved from guidWfConfig in
            // the WfConfig table space.
            wfConfigRelational.idWfConfig = _relationGuidId.GetId(wfConfigRelational.guidWfConfig, TableType.WfConfig);

            return wfConfigRelational;
        }
    }
}

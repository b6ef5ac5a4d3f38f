/*
 * Copies three boolean task flags from a task's JSON into a TaskRelational.
 * BuildCatalogObjectToRelational casts the incoming relational object and passes it, with the
 * JSON, to a private helper that does the reading. The catalog object and the process dictionary
 * are accepted but never read. The class is registered as a singleton and keeps no per-call state.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ActivityOverridablePropertiesToRelationalMapper : IRelationalObjectMapper
    {
        #region IRelationalObjectMapper implementation

        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter,
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // A non-null relationalObject of any other type makes this cast throw
            // InvalidCastException.
            var userTaskRelational = (TaskRelational) relationalObject ?? new TaskRelational();
            MapJObjectToTaskRelational(jsonObject, userTaskRelational);
        }
        #endregion

        private void MapJObjectToTaskRelational(IJsonObject userTaskJsonObject, TaskRelational taskRelational)
        {
            // Each flag is read with GetPropertyValue<bool>. The JSON keys for two of them differ
            // from the field names: "notify" fills sendNotification and "mobileAccess" fills
            // tskMobileAccess. A rename on either side must keep these pairs in step.
            taskRelational.allowReassign = userTaskJsonObject.GetPropertyValue<bool>("allowReassign");
            taskRelational.sendNotification = userTaskJsonObject.GetPropertyValue<bool>("notify");
            taskRelational.tskMobileAccess = userTaskJsonObject.GetPropertyValue<bool>("mobileAccess");
        }
    }
}

/*
 * Contract for processing a single change set action against shared working collections: Guid
 * lists keyed by string, the adapter action list, and the Guid-keyed map of objects to merge.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface IChangeSetActionProcessor
    {
        void Process(ChangeSetAction changeSetAction,  Dictionary<string, List<Guid>> relationaObjectsGuids, List<AdapterAction> adapterActions, Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge);
    }
}

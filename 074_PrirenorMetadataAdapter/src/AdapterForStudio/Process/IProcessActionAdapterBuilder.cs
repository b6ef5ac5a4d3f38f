/*
 * Contract that creates adapter actions from Guid lists grouped under string keys and from the
 * Guid-keyed map of metadata object adapters to merge.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    interface IProcessActionAdapterBuilder
    {
        List<AdapterAction> CreateAdapterActions(Dictionary<string, List<Guid>> relationaObjectsGuids, Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge);
    }
}

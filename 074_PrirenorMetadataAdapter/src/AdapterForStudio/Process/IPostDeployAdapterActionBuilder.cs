/*
 * Contract that turns a list of change set actions, with the Guid-keyed metadata adapters to
 * merge, into a list of post-deploy adapter actions.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    interface IPostDeployAdapterActionBuilder
    {
        List<PostDeployAdapterAction> BuildAdapterActions(List<ChangeSetAction> actions, Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge);
    }
}

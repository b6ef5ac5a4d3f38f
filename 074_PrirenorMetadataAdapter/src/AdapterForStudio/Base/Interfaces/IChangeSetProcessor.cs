/*
 * Contract that turns a whole change set into the list of adapter actions to apply.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    /// <summary>
    /// Process for ChangeSet
    /// </summary>
    internal interface IChangeSetProcessor
    {
        List<AdapterAction> Process(ChangeSet changeSet);
    }
}

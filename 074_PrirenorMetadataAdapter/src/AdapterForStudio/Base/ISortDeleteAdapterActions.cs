/*
 * Contract for reordering delete adapter actions. The implementation shown here also removes
 * entries from the list it receives.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface ISortDeleteAdapterActions
    {
        List<AdapterAction> Process(List<AdapterAction> deleteAdapterActions);
    }
}

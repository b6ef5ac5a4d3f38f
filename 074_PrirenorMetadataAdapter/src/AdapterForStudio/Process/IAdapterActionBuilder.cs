/*
 * Contract that builds adapter actions for one metadata object adapter into the supplied list.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    interface IAdapterActionBuilder
    {
        void BuildAdpaterAction(List<AdapterAction> adapterActions, MetadataObjectAdapter catalogObject);
    }
}

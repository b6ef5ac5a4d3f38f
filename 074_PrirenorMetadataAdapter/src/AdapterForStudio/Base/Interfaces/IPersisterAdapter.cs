/*
 * Contract that applies a list of adapter actions to the relational side.
 */
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    internal interface IPersisterAdapter
    {
        void UpdateRelational(List<AdapterAction> adapterActions);
    }
}

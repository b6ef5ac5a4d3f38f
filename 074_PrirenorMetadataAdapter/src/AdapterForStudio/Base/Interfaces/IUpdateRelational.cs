using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    /// <summary>
    /// Generic persister exposed to studio, for any relational object
    /// </summary>
    interface IUpdateRelational
    {
        string GetScript(AdapterAction adapterAction);
    }
}

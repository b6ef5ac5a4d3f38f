using Prirenor.Catalog.Entities;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    /// <summary>
    /// Filter for catalog objects
    /// </summary>
    internal interface IChangeSetFilter
    {
        ChangeSet Filter(ChangeSet changeSet);
    }
}

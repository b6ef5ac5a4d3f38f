/*
 * Contract that returns a change set derived from the given one, completing its types.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    internal interface ICompleteTypes
    {
        ChangeSet Complete(ChangeSet changeSet);
    }
}

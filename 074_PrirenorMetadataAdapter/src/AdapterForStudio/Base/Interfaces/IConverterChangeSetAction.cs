/*
 * Contract that converts one change set action into a metadata object adapter.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    internal interface IConverterChangeSetAction
    {
        MetadataObjectAdapter ToCatalagObjects(ChangeSetAction changeSetAction);
    }
}

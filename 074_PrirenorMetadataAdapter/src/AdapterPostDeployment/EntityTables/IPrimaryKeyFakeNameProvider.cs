/*
 * Contract that supplies a name to use for a primary key.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    internal interface IPrimaryKeyFakeNameProvider
    {
        string GiveFakeNameForPrimaryKey();
    }
}

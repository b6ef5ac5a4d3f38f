/*
 * Adds entities and relationships, each described by a contract passed as a string.
 */
namespace Prirenor.DataStore.ExtendData
{
    public interface IExtendDataManager
    {
        void AddEntity(string entityContract);

        void AddRelationShip(string relationshipContract);
    }
}

/*
 * Relationship counterpart of entity extension: creates a relation from a RelationshipContract and
 * adds its data.
 */
namespace Prirenor.DataStore.ExtendData
{
    public interface IRelationshipExtend
    {
        void CreateRelation(RelationshipContract contract);
        void AddData(RelationshipContract contract);
    }
}

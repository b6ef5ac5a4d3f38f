/*
 * Uses one TableContract both to create an entity and to add its data.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.ExtendData
{
    public interface IEntityExtend
    {
        void CreateEntity(TableContract contract);
        void AddData(TableContract contract);
    }
}

/*
 * Declares the data access that key generation works through: reading entity source types,
 * reading, inserting and updating named sequence values, looking up a table's primary key column
 * and its largest value, and controlling the connection and transactions around these calls.
 * Methods with an isNull out flag report whether the stored value was null.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Persistence.KeyGenerator
{
    public interface IKeyGeneratorDA
    {
        int GetEntitySourceType(string entityName, out bool isNull);

        int GetEntitySourceType(string entityName, int valueIfNull);

        long GetSequenceValue(string sequenceName, out bool isNull);

        void UpdateSequenceValue(string sequenceName, long sequenceValue);

        bool SetNextSequenceValueConcurrentSafe(string sequenceName, int stackSize, long maxValue, long minValue, long defaultValue);

        void InsertSequenceValue(string sequenceName, long sequenceValue);

        string GetEntitySource(string sEntityName);

        string GetTablePK(string tableName);

        long GetMaximumTablePKValue(string tableName, string tablePK, out bool isNull);

        void RestartConnection();

        void BeginTransaction();

        void Commit();

        void Rollback();

    }
}

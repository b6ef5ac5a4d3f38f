/*
 * Foreign-key script linking a target column to a column of a foreign table.
 */
namespace Prirenor.DataStore.Extract
{
    public interface IForeignKeyConstraint : IConstraint, IScript
    {
        void SetTargetColumn(string columnName);
        void SetForeignTable(string tableName);
        void SetForeignColumn(string columnName);
    }
}

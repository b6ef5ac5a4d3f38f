/*
 * Constraint kinds, and the base script contract that sets a constraint's target table and kind.
 */
namespace Prirenor.DataStore.Extract
{
    public enum ConstraintType
    {
        PrimaryKey,
        ForeignKey,
        CheckConstraint
    }

    public interface IConstraint : IScript
    {
        void SetTargetTable(string tableName);
        void SetConstraintType(ConstraintType type);
    }
}

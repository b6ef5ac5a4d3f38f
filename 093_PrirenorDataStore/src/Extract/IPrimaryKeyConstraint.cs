/*
 * Primary-key script with target column, clustering and ascending-order options.
 */
namespace Prirenor.DataStore.Extract
{
    public interface IPrimaryKeyConstraint : IConstraint, IScript
    {
        void SetTargetColumn(string columnName);
        void SetIsClustered(bool isClustered);
        void SetIsAsc(bool isAsc);
    }
}

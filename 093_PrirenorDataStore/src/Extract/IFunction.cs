/*
 * Creates or deletes a function on the source, or recreates it using both source and target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IFunction
    {
        void CreateFunction(CConfiguration source);
        void DeleteFunction(CConfiguration source);
        void RecreateFunction(CConfiguration source, CConfiguration target);
    }
}

/*
 * Extract step for fact tables, adding a fill from source to target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IFact : IExtractData
    {
        void FillFact(CConfiguration source, CConfiguration target);
    }
}

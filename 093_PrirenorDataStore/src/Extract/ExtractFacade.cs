/*
 * Extract entry point in complete or incremental mode, run with explicit source and target
 * configurations or with none.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public enum ExtractFacadeType
    {
        Complete,
        Incremental
    }

    public interface IExtractFacade
    {
        void ExtractData(CConfiguration source, CConfiguration target);

        void ExtractData();
    }
}

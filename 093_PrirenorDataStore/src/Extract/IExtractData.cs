/*
 * Extracts from a source to a target configuration, with a post-processing step on the target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IExtractData
    {
        void ExtractData(CConfiguration source, CConfiguration target);
        void PostProcess(CConfiguration target);
    }
}

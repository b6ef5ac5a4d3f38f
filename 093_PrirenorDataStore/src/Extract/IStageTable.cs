/*
 * Creates, deletes and fills a stage table; filling reads the source and writes the target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IStageTable
    {
        void CreateStageTable(CConfiguration target);
        void DeleteStageTable(CConfiguration target);
        void FillStageTable(CConfiguration source, CConfiguration target);
    }
}

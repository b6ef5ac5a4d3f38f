/*
 * Loads a schema from a path, creates it and its data-store relation on a target, and runs full or
 * incremental extracts and post-processing from source to target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.ExtendData
{
    public interface IExtendData
    {
        void LoadSchema(string path);

        void CreateSchema(CConfiguration target);
        void CreateRelationWithDataStore(CConfiguration target);
        void ExecuteFullExtract(CConfiguration source, CConfiguration target);
        void ExectuteIncrementalExtract(CConfiguration source, CConfiguration target);
        void ExecutePostProcess(CConfiguration source, CConfiguration target);
    }
}

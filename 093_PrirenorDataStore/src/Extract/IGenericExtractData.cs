/*
 * Extract step whose full and incremental queries are set and read back as strings.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IGenericExtractData : IExtractData
    {
        void SetFullExtractQuery(string query);
        void SetIncrementalQuery(string query);
        string GetFullExtractQuery();
        string GetIncrementalQuery();
    }
}

/*
 * Declares reshaping a DataSet according to its foreign keys, returning a DataSet.
 */
using System.Data;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IShapeDataAccordingToForeignKeys
    {
        DataSet GetDataWithforeignKeysToAdapt(DataSet dataToAdapt);
    }
}

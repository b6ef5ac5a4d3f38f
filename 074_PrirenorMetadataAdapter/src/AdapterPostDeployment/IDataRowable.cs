/*
 * Contract that adds a relational object, or an entity value, into a DataSet under a given
 * configuration.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using System.Data;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    interface IDataRowable
    {
        void Add(IRelationalObject relationalObject, DataSet dataToAdapt, CConfiguration configuration);
        void AddEntityValue(IRelationalObject relationalObject, DataSet dataToAdapt, CConfiguration configuration);
    }
}

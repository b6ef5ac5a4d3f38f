/*
 * Saves, updates, deletes and loads counter sensors; delete needs only the sensor id, without a
 * credential.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    public interface ICounterManager
    {
        string Save(SensorParameters parameters, ICredential credential);

        string Update(SensorParameters parameters, ICredential credential);

        string Delete(int sensorId);

        SensorListModel Load(ICredential credential);
    }
}

/*
 * Saves, updates, deletes and loads stopwatch sensors, with the same member shapes as the counter
 * contract.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    public interface IStopwatchManager
    {
        string Save(SensorParameters parameters, ICredential credential);

        string Update(SensorParameters parameters, ICredential credential);

        string Delete(int sensorId);

        SensorListModel Load(ICredential credential);
    }
}

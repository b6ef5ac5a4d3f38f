/*
 * Builds one JSON list of a user's sensors by merging the counter and stopwatch process lists.
 * Stopwatch sensors are appended to the counter item with the same process Id, unmatched stopwatch
 * items are added whole, and the result is sorted by process name.
 */
using PrireNor.Defs;
using Newtonsoft.Json;
using System.Linq;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class SensorManager : ISensorManager
    {
        private readonly ICounterManager _counterManager;
        private readonly IStopwatchManager _stopwatchManager;

        public SensorManager(ICounterManager counterManager, IStopwatchManager stopwatchManager)
        {
            _counterManager = counterManager;
            _stopwatchManager = stopwatchManager;
        }

        public string Load(ICredential credential)
        {
            var counterModel = _counterManager.Load(credential);
            var stopwatchModel = _stopwatchManager.Load(credential);
            // Items of the counter model always carry a Sensors list, set in CounterManager.Load,
            // so AddRange below has a list to append to.
            var joinedModel = counterModel;

            foreach (var item in stopwatchModel.Items)
            {
                int index = joinedModel.Items.FindIndex(processItem => processItem.Id == item.Id);
                if (index >= 0)
                {
                    joinedModel.Items[index].Sensors.AddRange(item.Sensors);
                }
                else
                {
                    joinedModel.Items.Add(item);
                }
            }

            joinedModel.Items = joinedModel.Items.OrderBy(processItem => processItem.Name).ToList();
            string result = JsonConvert.SerializeObject(joinedModel, Formatting.None);
            return result;
        }
    }
}

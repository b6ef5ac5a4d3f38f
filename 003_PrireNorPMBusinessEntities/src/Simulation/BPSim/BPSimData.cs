/*
 * Root of a BPSim data document: a list of scenarios, a simulation level attribute, and one
 * scenario tracked as active. The active scenario is held only in memory. GetActiveScenario
 * revalidates it on each read, falls back to the first scenario, and creates one when the list is
 * empty. SetActiveScenario accepts only scenarios already in the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("BPSimData", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    public class BPSimData
    {
        public BPSimData()
        {
            Scenarios = new List<Scenario>();
            // The level defaults to the name of LevelOne. While SimulationLevelSpecified is false,
            // XmlSerializer's Specified pattern leaves the attribute out on write.
            SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel.LevelOne.ToString();
            SimulationLevelSpecified = false;
        }

        [System.Xml.Serialization.XmlElementAttribute("Scenario")]
        public List<Scenario> Scenarios
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("simulationLevel")]
        public string SimulationLevel
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SimulationLevelSpecified
        {
            get;
            set;
        }

        private Scenario _activeScenario;
        public Scenario GetActiveScenario()
        {
            // Drops the cached scenario once it is no longer in Scenarios, for example after the
            // list is replaced or the item removed.
            if (_activeScenario != null && !Scenarios.Contains(_activeScenario))
            {
                _activeScenario = null;
            }
            if (_activeScenario == null)
            {
                // Reading can add to Scenarios: on an empty list it adds one scenario named
                // "Scenario", so the count becomes 1.
                if (Scenarios.Count == 0)
                {
                    Scenario newScenario = new Scenario();
                    newScenario.Name = "Scenario";
                    Scenarios.Add(newScenario);
                }
                _activeScenario = Scenarios[0];
            }
            return _activeScenario;
        }

        public void SetActiveScenario(Scenario activeScenario)
        {
            // Throws ArgumentOutOfRangeException for any scenario that is not in the list.
            if (!Scenarios.Contains(activeScenario))
                throw new ArgumentOutOfRangeException("activeScenario");
            _activeScenario = activeScenario;
        }

    }
}

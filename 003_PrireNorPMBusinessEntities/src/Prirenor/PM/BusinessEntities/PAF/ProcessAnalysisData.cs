/*
 * Serves as the root of a PAF document, holding its scenarios and tracking which one is active.
 * The active choice lives in a private field that the XmlSerializer does not write, so after
 * loading, GetActiveScenario falls back to the first scenario.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{    
	[Serializable]
	[XmlRoot(Namespace="http://paf/0.3",IsNullable=false)]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	public class ProcessAnalysisData
	{
        private Scenario _activeScenario;

		public ProcessAnalysisData()
		{
			this.Scenarios = new List<Scenario>();
		}

		[XmlElement("Scenario")]
		public List<Scenario> Scenarios {get;set;}

        /// <summary>
        /// Drops a cached scenario that has been removed from Scenarios and then picks the first
        /// one. With an empty list it first adds a new scenario named Scenario, so this getter can
        /// change the list.
        /// </summary>
        public Scenario GetActiveScenario()
        {
            if (_activeScenario != null && !Scenarios.Contains(_activeScenario))
            {
                _activeScenario = null;
            }

            if (_activeScenario == null)
            {
                if (Scenarios.Count == 0)
                {
                    var scenario = new Scenario();

                    scenario.Name = "Scenario";

                    Scenarios.Add(scenario);
                }

                _activeScenario = Scenarios[0];
            }

            return _activeScenario;
        }

        public void SetActiveScenario(Scenario activeScenario)
        {
            // Only a scenario already in Scenarios can be chosen, which keeps the cached value
            // valid until the list changes.
            if (!Scenarios.Contains(activeScenario))
            {
                throw new ArgumentOutOfRangeException("activeScenario");
            }

            _activeScenario = activeScenario;
        }
	}
}

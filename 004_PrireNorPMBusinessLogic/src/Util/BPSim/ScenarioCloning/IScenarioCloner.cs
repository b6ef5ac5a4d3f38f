/*
 * Declares internal contracts for copying a scenario with its BPSim data and for updating element
 * parameters against a calendar.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim.ScenarioCloning
{
    interface IScenarioCloner
    {
        Scenario Clone(Scenario scenario, BPSimData bpsimData);
    }

	interface IValidForUpdater
	{
		void UpdateForElementParameters(System.Collections.Generic.List<ElementParameters> elementParameters, Calendar calendar);
	}
}

/*
 * Clones a BPSim scenario and gives the copy a new id made from "Scenario_" and a GUID, plus a
 * name built from the active scenario. Each of the copy's calendars is then passed with its
 * element parameters to the injected updater. The name gets the what-if prefix unless it already
 * has one, loses any trailing "(n)" counter, and gains a new counter. The regex built in the
 * constructor serves both the stripping step and the counter-parsing step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PrireNor.Commons.DependencyInjection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Simulation;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim.ScenarioCloning
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	class ScenarioCloner : IScenarioCloner
	{
		private const string ScenarioIdPrefix = "Scenario_";

		private Regex _regex;
		private IValidForUpdater _validForUpdater;

		public ScenarioCloner(IValidForUpdater validForUpdater)
		{
			// Matches a parenthesised run of digits at the very end of the name, e.g. "(3)" in
			// "Plan (3)".
			_regex = new Regex("\\({1}[0-9]+\\){1}\\Z");
			this._validForUpdater = validForUpdater;
		}

		#region IScenarioCloner Members

		/// <summary>
		/// Clone the specified scenario
		/// </summary>
		/// <param name="scenario">Scenario to clone</param>
		/// <returns>The cloned scenario</returns>
		public Scenario Clone(Scenario scenario, BPSimData bpsimData)
		{
			Scenario clonedScenario = scenario.Clone();
			// Set a new Id
			clonedScenario.Id = ScenarioIdPrefix + Guid.NewGuid().ToString();
			//Update clonedScenario's name
			clonedScenario.Name = GetNewScenarioName(bpsimData);
			foreach (Calendar calendar in clonedScenario.Calendars)
				_validForUpdater.UpdateForElementParameters(clonedScenario.ElementParameters, calendar);
			return clonedScenario;
		}

		#endregion

		#region Helper Methods
		private string GetNewScenarioName(BPSimData bpsimData)
		{
			string activeScenarioName = bpsimData.GetActiveScenario().Name;
			StringBuilder newScenarioName = new StringBuilder();

			// The prefix must be added only if the active scenario is not a "What If"
			if (!activeScenarioName.StartsWith(Resources.Simulation.Messages.ScenarioManagement_WhatIfPrefix + " - "))
			{
				newScenarioName.Append(Resources.Simulation.Messages.ScenarioManagement_WhatIfPrefix);
				newScenarioName.Append(" - ");
			}
			newScenarioName.Append(GetScenarioBaseName(activeScenarioName));
			newScenarioName.Append(GetScenarioSuffix(newScenarioName.ToString(), bpsimData));
			return newScenarioName.ToString();
		}

		private string GetScenarioBaseName(string scenarioName)
		{
			Match match = _regex.Match(scenarioName);
			// A failed match also has Index 0, so testing Index > 0 skips non-matches. It also
			// leaves a name that is only "(3)" unchanged.
			if (match.Index > 0)
				scenarioName = scenarioName.Substring(0, match.Index).Trim();
			return scenarioName;
		}

		private string GetScenarioSuffix(string scenarioBaseName, BPSimData bpsimData)
		{
			// Suffix whith parenthesis
			string scenarioSuffix = string.Empty;
			// This is a prefix test, so names that merely begin with the base name count too.
			List<Scenario> homonimScenarios = bpsimData.Scenarios.FindAll(scenario => scenario.Name.StartsWith(scenarioBaseName));

			int scenarioWhatIfIndex = GetMaxScenarioWhatIfIndex(homonimScenarios);

			// Example: "What If - Plan" and "What If - Plan (2)" give a max of 2, so the suffix is
			// " (3)". With no matches, or only unnumbered matches, the max stays 0 and no suffix
			// is added.
			if (scenarioWhatIfIndex > 0)
				scenarioSuffix = " (" + (scenarioWhatIfIndex + 1) + ")";
			return scenarioSuffix;
		}

		private int GetMaxScenarioWhatIfIndex(List<Scenario> homonymScenarios)
		{
			int max = 0;
			// A single match yields 1 whatever its own counter is, so the suffix becomes " (2)".
			if (homonymScenarios.Count == 1)
				return 1;//Only one scenario with that name

			foreach (Scenario scenario in homonymScenarios)
			{
				int currentValue = GetIndexValueForScenarioName(scenario.Name);
				if (currentValue > max)
					max = currentValue;
			}
			return max;
		}

		private int GetIndexValueForScenarioName(string scenarioName)
		{
			int indexValue = 0;
			Match match = _regex.Match(scenarioName);
			if (match.Index > 0)
				int.TryParse(match.Value.Replace("(", string.Empty).Replace(")", string.Empty), out indexValue);
			return indexValue;
		}
		#endregion
	}
}

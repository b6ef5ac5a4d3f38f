using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Common;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;

namespace PrireNor.PM.UI.Simulation.WhatIf.PresentationModel
{
	/// <summary>
	/// Internal state behind the what-if simulation screen, linked to its public presentation
	/// model.
	/// </summary>
	internal class WhatIfPresentationModelInternal : IPresentationModelInternal<WhatIfPresentationModel>
	{
		#region Properties (Backing Store Access)

		/// <summary>
		/// Reference to public presentation model object
		/// </summary>
		public WhatIfPresentationModel PublicModel { get; set; }

		/// <summary>
		/// Scenarios obtained from BPSim object. Used to populate the simulation control with simulations
		/// under one scenario
		/// </summary>
		public List<IdNameItem> AllScenarios { get; set; }

		/// <summary>
		/// Returns True if the Simulation is running
		/// </summary>
		public bool IsSimulationRunning { get; set; }

		/// <summary>
		/// Contains selected scenario IDs. This list will be passed to the simulation
		/// so it knows which ones it needs to run
		/// </summary>
		public List<IdNameItem> SelectedScenarios { get; set; }

		/// <summary>
		/// Contains UI State details e.g. whether is running, initial state, etc.
		/// </summary>
		public ViewState ViewState { get; private set; }

		/// <summary>
		/// Contains Simulation results information.
		/// </summary>
		public ResultsContainer Results { get; set; }

		/// <summary>
		/// Simulation Time representation
		/// </summary>
		public SimulationTime Time { get; private set; }

		/// <summary>
		/// Total progress amount
		/// </summary>
		public int TotalProgress { get; set; }

		/// <summary>
		/// Indicates if the simulation has iterations
		/// within the currently selected scenario
		/// </summary>
		public bool HasReplications { get; set; }

		/// <summary>
		/// Iteration count within the currently selected scenario
		/// </summary>
		public int CurrentReplicationNumber { get; set; }

		/// <summary>
		/// Current Simulation Progress Count
		/// </summary>
		public int CurrentProgress { get; set; }

		/// <summary>
		/// Current Simulation Progress Percentage
		/// </summary>
		public int CurrentProgressPercentage { get; set; }

		/// <summary>
		/// Current scenario name
		/// </summary>
		public string CurrentScenarioName { get; set; }

		/// <summary>
		/// Any error message received by the simulator 
		/// </summary>
		public string ErrorMessage { get; set; }
		#endregion
		#region "Constructor"
		/// <summary>
		/// Simulation Internal Constructor
		/// </summary>
		public WhatIfPresentationModelInternal()
		{
			// Instantiates the viewstate class
			this.ViewState = new ViewState();
			//Instantitaes the time class
			Time = new SimulationTime();
		}
		#endregion
	}
}

using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Common;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Simulation.WhatIf.PresentationModel
{
	/// <summary>
	/// Public PresentationModel Declaration
	/// </summary>
	public class WhatIfPresentationModel : IPresentationModel
	{
		/// <summary>
		/// Request DiagramModel 
		/// </summary>
		public DiagramModel DiagramModel { get; set; }

		/// <summary>
		/// Collaboration object is where all the diagram information is stored
		/// </summary>
		public Collaboration Diagram { get; set; }

		/// <summary>
		/// Scenarios received from BPSim data are stored here
		/// </summary>
		public List<Scenario> WhatIfScenarios { get; set; }
	}
}

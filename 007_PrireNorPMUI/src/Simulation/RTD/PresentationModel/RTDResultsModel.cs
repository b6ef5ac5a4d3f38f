/*
 * Holds the outcome of one simulation run: an optional exception plus token, resource and
 * per-element result collections. The constructor creates them empty, and callers fill them but
 * cannot replace them.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
	public class RTDResultsModel
	{
		public RTDResultsModel()
		{
			this.TokensInfo = new Dictionary<string, TokenInfo>();
			this.ResourceValues = new List<ResourceValue>();
			this.ResultValues = new Dictionary<Guid, ElementResultsValues>();
		}

		public Exception Exception { get; set; }

		public Dictionary<string, TokenInfo> TokensInfo
		{
			get;
			private set;
		}

		public List<ResourceValue> ResourceValues 
		{ 
			get; 
			private set; 
		}

		public Dictionary<Guid, ElementResultsValues> ResultValues 
		{ 
			get; 
			private set; 
		}

	}

}

// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants
{  
	[Serializable]
	[XmlType(Namespace="http://www.bpsim.org/schemas/1.0")]
	public enum ResultType
	{
		/// <summary>
		/// The @ lets C# use the keyword as a name, and the serializer writes it out as enum.
		/// </summary>
		@enum,
		min,
		max,
		mean,
		count,
		sum,

        // Added: the result names the element parameters editor of PrireNor.PM.UI.Controls sends its page.
        Count,
        Maximum,
        Mean,
        Minimum,
        Sum
    }
}

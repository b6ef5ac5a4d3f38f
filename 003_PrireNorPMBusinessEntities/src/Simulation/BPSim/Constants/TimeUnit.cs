// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{  
	/// <summary>
	/// The member names are written to XML exactly as they appear, so renaming one changes the file
	/// format.
	/// </summary>
	[Serializable]
	[XmlType(Namespace="http://www.bpsim.org/schemas/1.0")]
	public enum TimeUnit
	{
		ms,
		s,
		min,
		hour,
		day,
		year
	}
}

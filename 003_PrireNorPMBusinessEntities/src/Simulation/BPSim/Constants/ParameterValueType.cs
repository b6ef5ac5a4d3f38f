// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants
{  
	/// <summary>
	/// Each value is a distinct power of two, so types can be combined with bitwise OR to form a
	/// set of allowed kinds. A new member needs the next free bit, 2097152.
	/// </summary>
	[Flags]
	public enum ParameterValueType
	{
		None=0,
		Boolean=1,
		DateTime=2,
		Duration=4,
		Floating=8,
		Numeric=16,
		String=32,
		BetaDistribution=64,
		BinomialDistribution=128,
		ErlangDistribution=256,
		GammaDistribution=512,
		LogNormalDistribution=1024,
		NegativeExponentialDistribution=2048,
		NormalDistribution=4096,
		PoissonDistribution=8192,
		TriangularDistribution=16384,
		TruncatedNormalDistribution=32768,
		UniformDistribution=65536,
		UserDistribution=131072,
		WeibullDistribution=262144,
		Enum=524288,
		Expression=1048576
	}
}

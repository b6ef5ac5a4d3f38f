// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants
{  
	/// <summary>
	/// Each kind is a distinct power of two, so types can be combined with bitwise OR to form a
	/// set of allowed kinds. A new kind needs the next free bit, 1L<<56.
	/// </summary>
	[Flags]
	public enum ParameterValueType : long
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
		Expression=1048576,
		// Added: the kinds the element parameters editor of PrireNor.PM.UI.Controls names (its page reads them by name);
		// its value mapper names the parameters' own kinds (Numeric, NormalDistribution, ...) Numerical, Normal, ...,
		// so those are other names of the same values.
		Beta=BetaDistribution,
		Binomial=BinomialDistribution,
		Erlang=ErlangDistribution,
		Gamma=GammaDistribution,
		LogNormal=LogNormalDistribution,
		NegativeExponential=NegativeExponentialDistribution,
		Normal=NormalDistribution,
		Poisson=PoissonDistribution,
		Triangular=TriangularDistribution,
		TruncatedNormal=TruncatedNormalDistribution,
		Uniform=UniformDistribution,
		User=UserDistribution,
		Weibull=WeibullDistribution,
		Enumeration=Enum,
		Numerical=Numeric,
		Constant=1L<<36,
		Double=1L<<37,
		ExponentialDistribution=1L<<38,
		Integer=1L<<39,
		RandomDistribution=1L<<40,
		Role=1L<<41,
		ConstantDistribution=1L<<42,
		Element=1L<<43,
		Float=1L<<44,
		Function=1L<<45,
		Text=1L<<46,
		BooleanParameter=1L<<47,
		DateTimeParameter=1L<<48,
		DurationParameter=1L<<49,
		EnumeratedParameter=1L<<50,
		ExpressionParameter=1L<<51,
		FloatingParameter=1L<<52,
		NumericParameter=1L<<53,
		StringParameter=1L<<54,
		LogNormal2Distribution=1L<<55
	}
}

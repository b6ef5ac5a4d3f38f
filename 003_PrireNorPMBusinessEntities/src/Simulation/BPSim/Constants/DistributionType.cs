// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants
{  
	/// <summary>
	/// Has one member for each distribution parameter class; the subclasses report theirs through
	/// Type.
	/// </summary>
	public enum DistributionType
	{
		Beta,
		Binomial,
		Erlang,
		Gamma,
		LogNormal,
		NegativeExponential,
		Normal,
		Poisson,
		Triangular,
		TruncatedNormal,
		Uniform,
		User,
		Weibull	
	}
}

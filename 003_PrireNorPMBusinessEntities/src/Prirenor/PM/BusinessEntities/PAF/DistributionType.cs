/*
 * Lists the distribution kinds that distribution classes such as BetaDistribution report through
 * their Type property.
 */
namespace Prirenor.PM.BusinessEntities.PAF
{  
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

/*
 * Builds a DistributionTemplateTexts object from label strings held in the ElementParameterTexts
 * resource class. It fills two groups: labels for distribution parameters and user data points,
 * then one display name for each distribution type. The class keeps no state, and each call to
 * GetTemplateTexts builds and returns a new, fully filled object. The dependency-injection
 * attribute registers it as the default implementation of IDistributionsTemplateTextsService with
 * a transient lifetime, so each resolution gets a new instance.
 */
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CommonServices
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	class DistributionsTemplateTextsService : IDistributionsTemplateTextsService
	{
		/// <summary>
		/// Get the distributions template texts.
		/// </summary>
		/// <returns>The distributions template texts.</returns>
		public DistributionTemplateTexts GetTemplateTexts()
		{
			// Because a new object is made on every call, a caller can change the returned texts
			// without affecting later calls.
			DistributionTemplateTexts templateTexts = new DistributionTemplateTexts();

			// Parameter labels come first; each is read from the resource class when this method
			// runs.
			templateTexts.Shape = ElementParameterTexts.Shape_Text;
			templateTexts.Scale = ElementParameterTexts.Scale_Text;
			templateTexts.Probability = ElementParameterTexts.Probability_Text;
			templateTexts.Trials = ElementParameterTexts.Trials_Text;
			templateTexts.Mean = ElementParameterTexts.Mean_Text;
			templateTexts.K = ElementParameterTexts.K_Text;
			templateTexts.StandardDeviation = ElementParameterTexts.StandardDeviation_Text;
			templateTexts.MostLikely = ElementParameterTexts.MostLikely_Text;
			templateTexts.Min = ElementParameterTexts.Min_Text;
			templateTexts.Max = ElementParameterTexts.Max_Text;
			templateTexts.UserDataPoints = ElementParameterTexts.UserDataPoints_Text;
			// This resource member has no _Text suffix, unlike the others; it supplies the label
			// for adding a user data point.
			templateTexts.AddUserDataPoint = ElementParameterTexts.AddUserDataPoint;
			templateTexts.Value = ElementParameterTexts.Value_Text;
			// The remaining thirteen assignments each give one distribution type its display name.
			templateTexts.BetaDistributionTypeText = ElementParameterTexts.BetaDistribution_Text;
			templateTexts.BinomialDistributionTypeText = ElementParameterTexts.BinomialDistribution_Text;
			templateTexts.ErlangDistributionTypeText = ElementParameterTexts.ErlangDistribution_Text;
			templateTexts.GammaDistributionTypeText = ElementParameterTexts.GammaDistribution_Text;
			templateTexts.LogNormalDistributionTypeText = ElementParameterTexts.LogNormalDistribution_Text;
			templateTexts.NegativeExponentialDistributionTypeText = ElementParameterTexts.NegativeExponentialDistribution_Text;
			templateTexts.NormalDistributionTypeText = ElementParameterTexts.NormalDistribution_Text;
			templateTexts.PoissonDistributionTypeText = ElementParameterTexts.PoissonDistribution_Text;
			templateTexts.TriangularDistributionTypeText = ElementParameterTexts.TriangularDistribution_Text;
			templateTexts.TruncatedNormalDistributionTypeText = ElementParameterTexts.TruncatedNormalDistribution_Text;
			templateTexts.UniformDistributionTypeText = ElementParameterTexts.UniformDistribution_Text;
			templateTexts.UserDistributionTypeText = ElementParameterTexts.UserDistribution_Text;
			templateTexts.WeibullDistributionTypeText = ElementParameterTexts.WeibullDistribution_Text;

			return templateTexts;
		}
	}

}

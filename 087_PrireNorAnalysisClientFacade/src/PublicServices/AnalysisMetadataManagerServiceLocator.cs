using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    ///     Allow circular dependency for legacy code
    /// </summary>
    public class AnalysisMetadataManagerServiceLocator : GlobalLazyComponentForLegacyCode<IAnalysisMetadataManager>
    {
    } 
}

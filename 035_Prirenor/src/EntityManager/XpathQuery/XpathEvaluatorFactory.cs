using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.XpathQuery
{
    /// <summary>
    /// Gives the xpath evaluator service (to BACEntityManagerUtilServices). No class implements
    /// IXpathEvaluatorService; ASSUMED: the
    /// service is the one registered with the service locator.
    /// </summary>
    public static class XpathEvaluatorFactory
    {
        public static IXpathEvaluatorService CreateXpathEvaluatorService()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IXpathEvaluatorService>.Service;
        }
    }
}

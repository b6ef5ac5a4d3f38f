using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.XpathQuery
{
    /// <summary>
    /// Gives the xpath evaluator service. Written from its caller (BACEntityManagerUtilServices): the
    /// class was not in the tree, nor is an implementation of IXpathEvaluatorService; ASSUMED: the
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

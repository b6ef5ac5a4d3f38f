/*
 * Finds statistics for an XML element: a factory is asked for a mapper registered under the node's
 * name, and if there is none, the node's children are searched recursively, returning the first
 * non-null result or null.
 */
using System.Xml;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class StatisticsMapper : IElementStatisticsMapper
    {
        private IElementStatisticsMapperFactory _elementStatisticsMapperFactory;

        public StatisticsMapper(IElementStatisticsMapperFactory elementStatisticsMapperFactory)
        {
            _elementStatisticsMapperFactory = elementStatisticsMapperFactory;
        }

        public ElementStatistics GetStatistics(XmlNode elementNode)
        {
            IElementSpecificsStatisticsMapper specificStatisticsMapper = null;

            if (_elementStatisticsMapperFactory.TryGetInstance(elementNode.Name, out specificStatisticsMapper))
            {
                return specificStatisticsMapper.GetStatistics(elementNode);
            }

            // Children are tried in document order, depth-first, and the first subtree that yields
            // statistics wins, so later siblings are not visited.
            foreach (XmlNode childElementNode in elementNode.ChildNodes)
            {
                var statistics = GetStatistics(childElementNode);

                if (statistics != null)
                {
                    return statistics;
                }
            }

            return null;
        }
    }
}

/*
 * Contract for listing the localizable entities, then reading and saving their resource values for
 * one language, with entities chosen by integer id.
 */
using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage.Model;

namespace Prirenor.Interfaces.Multilanguage
{
    public interface IEntitiesMultilanguageFacade
    {
        List<ParameterEntityLocalization> GetEntities();
        List<ParameterEntityLocalization> GetEntitiesResources(string language, List<int> entities);
        void SaveEntitiesResources(string language, List<ParameterEntityLocalization> resources);
    }
}

/*
 * Forwards the translated entity values for one culture straight to the entities multilanguage
 * facade, passing the culture name and the list unchanged. No checks are added here, so empty,
 * null or duplicate input is left entirely to that facade.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;

namespace Prirenor.Metadata.Multilanguage.MultilanguageEntityValues
{
    /// <summary>
    /// The translated values of entity records are saved by 001's entities multilanguage facade.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CatalogMultilanguageEntityValue : ICatalogMultilanguageEntityValue
    {
        private readonly IEntitiesMultilanguageFacade _entitiesMultilanguageFacade;

        public CatalogMultilanguageEntityValue(IEntitiesMultilanguageFacade entitiesMultilanguageFacade)
        {
            _entitiesMultilanguageFacade = entitiesMultilanguageFacade;
        }

        public void SaveEntities(string cultureName, List<ParameterEntityLocalization> entities)
        {
            _entitiesMultilanguageFacade.SaveEntitiesResources(cultureName, entities);
        }
    }
}

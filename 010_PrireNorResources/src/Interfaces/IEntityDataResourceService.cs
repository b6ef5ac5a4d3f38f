/*
 * Contract for looking up entity localizations by language name and by entity GUIDs.
 */
using System;
using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Resources.Interfaces
{
    public interface IEntityDataResourceService
    {
        List<ParameterEntityLocalization> GetEntities(string languageName, List<Guid> entities);
    }
}

using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage.Model;

namespace Prirenor.Metadata.Multilanguage.MultilanguageEntityValues
{
    /// <summary>
    /// Stores the translated values of entity records.
    /// </summary>
    public interface ICatalogMultilanguageEntityValue
    {
        /// <summary>
        /// Saves the entity values of the given culture.
        /// </summary>
        void SaveEntities(string cultureName, List<ParameterEntityLocalization> entities);
    }
}

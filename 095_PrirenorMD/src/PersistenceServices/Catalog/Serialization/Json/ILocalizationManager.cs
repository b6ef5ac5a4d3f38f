/*
 * Moves localizable properties between JSON text and LocalizableProperty lists.
 * GetLocalizationContent returns the properties for an object guid along with resulting JSON
 * through an out parameter. SetLocalizationContent applies a list of properties to loaded JSON and
 * returns text.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.DA;
using Prirenor.MD.Persistence;
using Prirenor.MD.Catalog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    public interface ILocalizationManager {
        List<LocalizableProperty> GetLocalizationContent(Guid guid, string jsonInput, out string jsonResult);
        string SetLocalizationContent(string jsonLoaded, List<LocalizableProperty> localizableProperties);
    }
} //end namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json

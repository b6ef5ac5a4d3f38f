using Prirenor.Interfaces.Multilanguage.Model;
using System.Collections.Generic;
namespace Prirenor.Interfaces.Multilanguage
{
  /// <summary>
  /// Converts and saves resources per language.
  /// </summary>
  public interface IResourceServicesFacade
  {
    void SaveResources(string language, List<Resource> resources);

    void ResetPersonalization();

    List<CatalogResource> GetCatalogResources();

    /// <summary>
    /// Flattens a catalog resource into one language; defaultLanguage names the language used as
    /// the default.
    /// </summary>
    Resource ConvertToResource(CatalogResource resource, string language, string defaultLanguage);
  }
}

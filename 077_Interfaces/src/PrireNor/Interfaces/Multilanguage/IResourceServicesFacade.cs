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

    /// <summary>
    /// Saves the changed resources of a language, one changeset per channel (resource category).
    /// </summary>
    void SaveResources(string language, Dictionary<string, Prirenor.Metadata.Multilanguage.Interfaces.Model.ChangeSetResource> resources);

    void ResetPersonalization();

    List<CatalogResource> GetCatalogResources();

    /// <summary>
    /// Flattens a catalog resource into one language; defaultLanguage names the language used as
    /// the default.
    /// </summary>
    Resource ConvertToResource(CatalogResource resource, string language, string defaultLanguage);

    /// <summary>
    /// As above, reading the personalization of the given workspace.
    /// </summary>
    Resource ConvertToResource(CatalogResource resource, string language, string defaultLanguage, System.Guid workspaceId);

    /// <summary>
    /// The resource as its default value gives it.
    /// </summary>
    Resource ConvertToDefaultResource(CatalogResource defaultResource);

    /// <summary>
    /// The translated resource completed with the data of its default resource.
    /// </summary>
    Resource MergeWithDefaultResource(Resource resource, CatalogResource defaultResource);
  }
}

using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.Metadata.Interop.DocumentTemplates;
using Prirenor.Metadata.Entities;

namespace PrireNor.DocumentTemplates.Factory
{
  /// <summary>
  /// Represents the tag factory
  /// </summary>
  public interface ITagFactory
  {
    /// <summary>
    /// Create the tags using the mapping catalog
    /// </summary>
    /// <param name="catalogMapping">Mapping</param>
    /// <param name="template">Name of the template to be used</param>
    /// <param name="contextEntity">Name of the entity to be used</param>
    /// <returns>an array of tags</returns>
    ITag[] CreateMappedTags(TemplateMappingJson catalogMapping, DocumentTemplateJson template, Entity contextEntity);
  }
}

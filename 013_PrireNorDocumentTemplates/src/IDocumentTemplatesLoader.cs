/*
 * Declares importing template data from bytes and restoring a template or its binding by id.
 */
using System;
using Prirenor.Metadata.Interop.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
  public interface IDocumentTemplatesLoader
  {
    void ImportDocumentTemplatesBdtData(byte[] bdtData);
    void RestoreDocumentTemplate(Guid id);
    void RestoreDocumentTemplateBinding(Guid id);
  }
}

using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    using System;
    using System.Data;
    using System.Text;

    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.MetadataManager;
    using Prirenor.Metadata.Catalog.Adapter.Facade;
    using Prirenor.Metadata.Interop.DocumentTemplates;

    using PrireNor.Cache;
    using static PrireNor.Commons.Compression;

    /// <summary>
    ///     DocumentTemplatesLoader
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class DocumentTemplatesLoader : IDocumentTemplatesLoader
    {
        /// <summary>
        ///     The meta data adapter service
        /// </summary>
        private readonly IMetadataAdapterService _metadataAdapterService;

        /// <summary>
        ///     The export service
        /// </summary>
        private readonly IExportService _exportService;

        /// <summary>
        ///     The store configurations to remove cache
        /// </summary>
        private System.Collections.Generic.List<Prirenor.MD.BusinessEntities.DocumentTemplates.DocumentTemplateBindingConfiguration> _storeConfigurations;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DocumentTemplatesLoader" /> class.
        /// </summary>
        /// <param name="exportService">The export service.</param>
        /// <param name="metadataAdapterService">The metadata adapter service.</param>
        public DocumentTemplatesLoader(IExportService exportService, IMetadataAdapterService metadataAdapterService)
        {
            this._exportService = exportService;
            this._metadataAdapterService = metadataAdapterService;
        }

        /// <summary>
        ///     Import document templates and bindings from BDT export
        /// </summary>
        /// <param name="bdtData">The bdt data.</param>
        public void ImportDocumentTemplatesBdtData(byte[] bdtData)
        {
            var documentData = LoadBdtData(bdtData);
            // The export service holds the parsed templates and bindings until ClearData is called
            // at the end.
            this._exportService.Import(documentData);

            foreach (var docTemplateJson in this._exportService.DocumentTemplates)
            {
                // The cache is cleared before the store is written, so stale generated documents
                // are not served.
                this.RemoveDocumentFromCache(docTemplateJson);
                // Existing ids are updated and new ids are added, which lets re-importing the same
                // package overwrite earlier data.
                if (this._metadataAdapterService.ExistsById(docTemplateJson.Id.Value))
                {
                    this._metadataAdapterService.Update(docTemplateJson);
                }
                else
                {
                    this._metadataAdapterService.Add(docTemplateJson, Prirenor.Catalog.Objects.DocumentTemplateJson);
                }
            }

            foreach (var binding in this._exportService.Bindings)
            {
                this.RemoveBindingFromCache(binding);
                if (this._metadataAdapterService.ExistsById(binding.Id.Value))
                {
                    this._metadataAdapterService.Update(binding);
                }
                else
                {
                    this._metadataAdapterService.Add(binding, Prirenor.Catalog.Objects.DocumentTemplatesBindingJson);
                }
            }

            // Parsed data is released only after every template and binding has been stored; if an
            // exception occurs earlier, it stays in the export service.
            this._exportService.ClearData();
        }

        /// <summary>
        ///     Remove document from cache
        /// </summary>
        /// <param name="document">The document.</param>
        private void RemoveDocumentFromCache(DocumentTemplateJson document)
        {
            // Every binding is scanned to find each mapping that uses this template.
            var bindings = this._metadataAdapterService.GetAll(Prirenor.Catalog.Objects.DocumentTemplatesBindingJson, Prirenor.Metadata.LoadType.FullLoad);
            foreach (var metadataObjectAdapter in bindings)
            {
                var binding = (DocumentTemplatesBindingJson)metadataObjectAdapter;
                foreach (var configuration in binding.Configurations)
                {
                    if (configuration.Mapping != null)
                    {
                        var templateId = configuration.Mapping.Template;
                        if (templateId.Equals(document.Id.Value))
                        {
                            // Cached documents are keyed as "mappingGuid_templateId".
                            var cacheKey = string.Format("{0}_{1}", configuration.Mapping.Guid.ToString(), document.Id.ToString());
                            var item = CCacheManager.GlobalCache.GetItem("DTDOCS", cacheKey);
                            if (item.Value != null)
                            {
                                CCacheManager.GlobalCache.Remove("DTDOCS", cacheKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Remove binding from cache
        /// </summary>
        /// <param name="binding">The binding.</param>
        private void RemoveBindingFromCache(DocumentTemplatesBindingJson binding)
        {
            // The stored binding is read rather than the imported one, so keys for mappings that
            // the import replaces are still found. A binding that does not exist yet yields null
            // here and has nothing cached.
            var bindingDb = this._metadataAdapterService.GetById(binding.Id.Value, Prirenor.Metadata.LoadType.FullLoad) as DocumentTemplatesBindingJson;
            foreach (var configuration in bindingDb?.Configurations ?? new System.Collections.Generic.List<DocumentTemplatesConfigurationJson>())
            {
                if (configuration.Mapping != null)
                {
                    var cacheKey = string.Format("{0}_{1}", configuration.Mapping.Guid.ToString(), configuration.Mapping.Template.ToString());
                    var item = CCacheManager.GlobalCache.GetItem("DTDOCS", cacheKey);
                    if (item.Value != null)
                    {
                        CCacheManager.GlobalCache.Remove("DTDOCS", cacheKey);
                    }
                }
            }

            // The whole binding entry is removed only when it holds a
            // DocumentTemplateBindingServer.
            if (CCacheManager.GlobalCache.GetItem("DTBIDNG", binding.Id.ToString()).Value is DocumentTemplateBindingServer)
            {
                CCacheManager.GlobalCache.Remove("DTBIDNG", binding.Id.ToString());
            }
        }

        /// <summary>
        ///     Restore document template
        /// </summary>
        /// <param name="id">The id.</param>
        public void RestoreDocumentTemplate(Guid id)
        {
            var document = this._metadataAdapterService.GetById(id, Prirenor.Metadata.LoadType.FullLoad) as DocumentTemplateJson;
            // Only an explicit override is deleted, which brings the base definition back; a null
            // or false HasOverride leaves everything unchanged.
            if (document.HasOverride != null)
            {
                if (document.HasOverride.Value)
                {
                    this._metadataAdapterService.ResetOverride(id);
                }
            }
        }

        /// <summary>
        ///     Restore binding configuration
        /// </summary>
        /// <param name="id">The id.</param>
        public void RestoreDocumentTemplateBinding(Guid id)
        {
            var document = this._metadataAdapterService.GetById(id, Prirenor.Metadata.LoadType.FullLoad) as DocumentTemplatesBindingJson;
            if (document.HasOverride != null)
            {
                if (document.HasOverride.Value)
                {
                    this._metadataAdapterService.ResetOverride(id);
                }
            }
        }

        /// <summary>
        ///     Loads the BDT data.
        /// </summary>
        /// <param name="bdtData">The BDT data.</param>
        /// <returns>The BDT string</returns>
        private static string LoadBdtData(byte[] bdtData)
        {
            string jsonString = string.Empty;
            
            // DecompressBinaryBuffers uncompresses the data and returns a byte[]. 
            byte[] bdtFile;

            // Unzip bdt file.
            CNameBufferValue[] buffer = PrireNor.Commons.Compression.DecompressBinaryBuffers(bdtData);

            // Only the first decompressed buffer is read, as UTF-8 JSON.
            bdtFile = buffer[0].BufferValue;

            jsonString = Encoding.UTF8.GetString(bdtFile);
            
            return jsonString;
        }
    }
}

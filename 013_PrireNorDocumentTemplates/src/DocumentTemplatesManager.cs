namespace PrireNor.DocumentTemplates
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using PrireNor.Authentication;
    using PrireNor.DocumentTemplates.Factory;
    using PrireNor.EntityManager;
    using PrireNor.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.PAL.XPath;
    using PrireNor.PALII;
    using PrireNor.WFES;
    using PrireNor.WFES.Util;
    using PrireNor.Web.Interfaces.DocumentTemplates;
    using Prirenor.Diagnostics.Collector;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Cache.Entities;
    using Prirenor.Metadata;
    using Prirenor.Metadata.Catalog.Adapter.Facade;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using Prirenor.Metadata.Interfaces;
    using Prirenor.Metadata.Interop.DocumentTemplates;
    using Prirenor.MD.BusinessLogic.DocumentTemplates;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.JSON;
    using Prirenor.UtilCommon.Logger.EventLogCore;
    using PrireNor.Cache;
    using System.Text;
    using PrireNor.Rules;
    using Prirenor.Trace;

    /// <summary>
    /// Provides all the methods to create or read a document created or readed from the document template.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class DocumentTemplatesManager : IDocumentTemplatesManager
    {
        /// <summary>
        /// The tracer
        /// </summary>
        private Tracer Tracer => TraceManager.GetTrace(PrireNorTraces.Workflow_DocumentTemplates);

        /// <summary>
        /// The metadata retrieval lock. The metadata retrieval is not thread safe we should whitelist one thread at a time to support concurrency.
        /// </summary>
        private readonly object _metadataRetrievalLock = new object();
        /// <summary>
        /// The document name tag.
        /// </summary>
        private const string DocumentName = "doc";
        /// <summary>
        /// The metadada adapter service
        /// </summary>
        private readonly IMetadataAdapterService _metadataAdapterService;
        /// <summary>
        /// The event log service
        /// </summary>
        private readonly IEventLogService _eventLogService;
        /// <summary>
        /// The metadata manager
        /// </summary>
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// The tag factory
        /// </summary>
        private readonly ITagFactory _tagFactory;
        /// <summary>
        /// The entity cache
        /// </summary>
        private readonly IEntityCache _entityCache;
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplatesManager"/> class.
        /// </summary>
        /// <param name="eventLogService">The event log service.</param>
        /// <param name="metadataManager">The metadata manager.</param>
        /// <param name="metadataAdapterService">The metadata adapter service.</param>
        /// <param name="tagFactory">The tag factory.</param>
        /// <param name="entityCache">The entity cache.</param>
        public DocumentTemplatesManager(IEventLogService eventLogService, IMetadataManager metadataManager, IMetadataAdapterService metadataAdapterService,
                                        ITagFactory tagFactory, IEntityCache entityCache)
        {
            _eventLogService = eventLogService;

            _metadataManager = metadataManager;

            _metadataAdapterService = metadataAdapterService;

            _tagFactory = tagFactory;

            _entityCache = entityCache;
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="apiWorkItem">The actual work item.</param>
        /// <param name="idDocumentTemplateBinding">The identifier document template binding.</param>
        /// <param name="credential">The credential of the executing user.</param>
        /// <param name="xpathContext">This xpath is used in the context of a scope.getXPath... </param>
        /// <param name="xpathAttribute">The xpath attribute defining where to store the generated document.</param>
        /// <param name="append">if set to <c>true</c> [append the generated document with others in the same attribute].</param>
        /// <param name="culture">The culture.</param>
        /// <param name="containerXpath">The container xpath.</param>
        public void CreateDocument(IScopeable scope, ICAPIWorkItem apiWorkItem, Guid idDocumentTemplateBinding,
                                          CCredential credential, string xpathContext, string xpathAttribute, bool? append, System.Globalization.CultureInfo culture, string containerXpath)
        {
            List<string> xpaths = new List<string>();
            // The scope type is told apart by class name. An AdminScope has no case application,
            // so the application and the context entity checks are skipped for it.
            var isContextedScope = scope.GetType().Name.Equals("AdminScope");
            DocumentTemplateBindingServer documentBinding = LoadFromStoreDocumentTemplateBinding(idDocumentTemplateBinding, scope, isContextedScope);

            using (var diagnosticEvent =
                ((DiagnosticEvent)(BATime)"CreateDocument")
                    ["IdCase", apiWorkItem.IdCase]
                    ["XPathContext", xpathContext]
                    ["XPathAttribute", xpathAttribute]
                    ["DocumentName", documentBinding.BindingName])
            {

                //for case cache of tag in documentgenerationexpressions
                if (apiWorkItem.Id > 0)
                {
                    diagnosticEvent.Define("IdCase", apiWorkItem.IdCase);
                }

                // This records the current binding name in the operation cache; the comment above
                // the if refers to the tag cache used while evaluating generation expressions.
                CCacheManager.OperationCache.Add("DOCID", "CURRENT", documentBinding.BindingName);

                LoadBindingPropertiesFromForm(ref xpathContext, xpathAttribute, append, documentBinding, scope, containerXpath, isContextedScope);

                // In case of masive doument in the model
                if (documentBinding.XpathMasive != null)
                {
                    //If the document template has masive fields, takes al the xpaths from the binding for the creation of each document.
                    xpaths.AddRange(XpathFromMassiveXpath(scope, documentBinding.MasiveEntity, documentBinding.XpathMasive));
                }
                else // only one document to generate.
                {
                    xpaths.Add(xpathContext);
                }

                foreach (var xpath in xpaths)
                {
                    // When the binding resolved a non-root entity context, the map info gets an
                    // empty xpath, so business data is read relative to that entity context rather
                    // than this xpath.
                    var mapInfo = new MapInfoProvider(isContextedScope ? null : scope.Definition.getApplication(), documentBinding.UsedEntityContext ? string.Empty : xpath, scope, credential, culture);

                    DocumentGenerated[] documentsToStore = EvaluateDocumentTemplateBinding(documentBinding, credential, apiWorkItem, mapInfo, xpath, culture);

                    StoreDocuments(documentBinding, documentsToStore, scope, xpath);
                }
            }
        }

        /// <summary>
        /// Concats the files to pdf.
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="xpathAttribute">The xpath attribute.</param>
        /// <returns></returns>
        public byte[] ConcatFilesToPdf(IScopeable scope, string xpathContext, string xpathAttribute)
        {
            var files = LoadDocumentsByXpath(xpathContext, xpathAttribute, scope);
            return DocumentFactory.Instance.CreatePDF(files);
        }

        /// <summary>
        /// Concatenates the documents.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="exportFormat">The export format.</param>
        /// <returns></returns>
        public byte[] ConcatenateDocuments(List<byte[]> files, ExportType exportFormat)
        {
            var exportTo = DocumentTemplatesExportFormats.NATIVE;
            if (exportFormat == ExportType.Word)
            {
                exportTo = DocumentTemplatesExportFormats.DOCX;
            }
            else if (exportFormat == ExportType.Pdf)
            {
                exportTo = DocumentTemplatesExportFormats.PDF;
            }
            return DocumentFactory.Instance.ConcatenateDocuments(files, exportTo);
        }

        /// <summary>
        /// Gets the store document templates.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<DocumentTemplateJson> GetStoreDocumentTemplates()
        {
            var storeDocumentTemplates = new System.Collections.Generic.List<DocumentTemplateJson>();

            var templateIds = _metadataAdapterService.GetAll(Prirenor.Catalog.Objects.DocumentTemplateJson, LoadType.FullLoad);
            foreach (DocumentTemplateJson template in templateIds)
            {
                storeDocumentTemplates.Add(template);
            }

            return storeDocumentTemplates;
        }

        /// <summary>
        /// Gets the store document templates bindings.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<DocumentTemplatesBindingJson> GetStoreDocumentTemplatesBindings()
        {
            var storeDocumentTemplatesBindings = new System.Collections.Generic.List<DocumentTemplatesBindingJson>();

            var bindingIds = _metadataAdapterService.GetAll(Prirenor.Catalog.Objects.DocumentTemplatesBindingJson, LoadType.FullLoad);
            foreach (DocumentTemplatesBindingJson binding in bindingIds)
            {
                storeDocumentTemplatesBindings.Add(binding);
            }

            return storeDocumentTemplatesBindings;
        }

        /// <summary>
        /// Returns the xpaths from a masive model 
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="massiveEntity">The masive entity.</param>
        /// <param name="massiveXpath">The masive xpath.</param>
        /// <returns></returns>
        private IEnumerable<string> XpathFromMassiveXpath(IScopeable scope, Entity massiveEntity, string massiveXpath)
        {
            // The result list.
            List<string> result = new List<string>();

            // Every part (realted by relational attributes) of the massive xpath.
            List<string> massivePartialXpaths = new List<string>();

            // Alwayse starts on root entity.
            Entity workingEntity = massiveEntity;

            // split by .
            string[] xpaths = massiveXpath.Split('.');

            // The concatenated xpaths
            string concatModelXpath = string.Empty;
            string concatXpath = string.Empty;

            foreach (var xpathPart in xpaths)
            {
                concatModelXpath += (concatModelXpath.Length > 0
                                    ? "." 
                                    : string.Empty)
                                    + xpathPart;

                if (!string.IsNullOrEmpty(concatXpath))
                {
                    concatXpath += "." + xpathPart;
                }
                else
                {
                    concatXpath = xpathPart;
                }

                var relationalAttribute = _metadataManager.GetByParentId<Attrib>(workingEntity.Id, LoadType.FullLoad).FirstOrDefault(a => a.CatalogName.Equals(xpathPart));
                if (relationalAttribute != null && relationalAttribute.RelatedEntity != null)
                {
                    workingEntity = _metadataManager.GetById<Entity>(relationalAttribute.RelatedEntity.Value, LoadType.FullLoad);
                }
                else
                {
                    var collection = _metadataManager.GetByParentId<Fact>(workingEntity.Id, LoadType.FullLoad).FirstOrDefault(a => a.CatalogName.Equals(xpathPart));
                    //it is a collection
                    if (collection != null)
                    {
                        workingEntity = _metadataManager.GetById<Entity>(collection.RightEntity, LoadType.FullLoad);

                        // Only the first collection on a non-form entity is rooted at the massive
                        // entity's Source, since it is evaluated from the scope root; later
                        // collections are kept relative (concatXpath) and appended to each item
                        // xpath found for the previous collection.
                        var collectionXpath = massivePartialXpaths.Count == 0 && massiveEntity.EntityType != EntityType.Application
                                            ? massiveEntity.Source + "." + concatModelXpath
                                            : concatXpath;

                        massivePartialXpaths.Add(collectionXpath);

                        // Resetting here makes the next partial xpath relative to the collection
                        // item just found. For example, "Orders.Lines.Product" with Orders and
                        // Lines as collections gives the partial xpaths "Source.Orders" and
                        // "Lines".
                        concatXpath = string.Empty;
                    }
                }

                //break if not relation
                if (workingEntity == null)
                {
                    break;
                }
            }

            // Determining xpaths aggregation because they can have more collections 
            foreach (var partialXpath in massivePartialXpaths)
            {
                var previusXpaths = result.ToArray();
                result.Clear();
                result.AddRange(CollectionXpathFromXpath(scope, previusXpaths, partialXpath));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Collections all xpaths from a xpath.
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="currentXpaths">The initial xpaths.</param>
        /// <param name="xpathAttribute">The xpath attribute.</param>
        /// <returns>
        /// The collection of xpaths.
        /// </returns>
        private static IEnumerable<string> CollectionXpathFromXpath(IScopeable scope, string[] currentXpaths, string xpathAttribute)
        {
            // Initial collection of xpaths .
            var resultXpaths = new List<string>();

            if (currentXpaths.Length == 0)
            {
                var list = scope.getXPath(xpathAttribute) as PrirenorArrayList;
                if (list != null)
                {
                    // Item xpaths are built with 1-based indexes, so 3 items give "[1]", "[2]" and
                    // "[3]".
                    for (int i = 1; i <= list.Count; i++)
                    {
                        resultXpaths.Add(string.Format("{0}[{1}]", xpathAttribute, i));
                    }
                }
            }
            else
            {
                foreach (string xpath in currentXpaths)
                {
                    var list = scope.getXPath(xpath + "." + xpathAttribute) as PrirenorArrayList;

                    if (list != null)
                    {
                        for (int i = 1; i <= list.Count; i++)
                        {
                            resultXpaths.Add(string.Format("{0}.{1}[{2}]", xpath, xpathAttribute, i));
                        }
                    }
                }
            }

            return resultXpaths.ToArray();
        }

        /// <summary>
        /// Loads the documents by xpath.
        /// </summary>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="xpathAttribute">The xpath attribute.</param>
        /// <param name="scope">The scope of the case.</param>
        /// <returns></returns>
        private static Dictionary<string, byte[]> LoadDocumentsByXpath(string xpathContext, string xpathAttribute, IScopeable scope)
        {
            Dictionary<string, byte[]> documents = new Dictionary<string, byte[]>();
            PrirenorArrayList documentStors;
            if (xpathContext.Equals(string.Empty))
            {
                documentStors = XPathUtil.evaluateXPath(scope, xpathAttribute, false) as PrirenorArrayList;
            }
            else
            {
                documentStors = (PrirenorArrayList)PrirenorArrayList.CreateWrapperIfArray(XPathUtil.evaluateXPath(scope, xpathAttribute, xpathContext, false));
            }
            if (documentStors != null)
            {
                foreach (FileUploadRecord document in documentStors)
                {
                    documents.Add(document.getFileName(), UtilCommons.ArrayConvertToByte(document.getData()));
                }
            }

            return documents;
        }

        /// <summary>
        /// Loads the binding properties from form.
        /// </summary>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="xpathAttribute">The xpath attribute.</param>
        /// <param name="append">if set to <c>true</c> [append].</param>
        /// <param name="documentBinding">The document binding.</param>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="containerXpath">The container xpath.</param>
        /// <param name="isContextedScope">Indicates if the current scope is contained or not.</param>
        /// <exception cref="System.ArgumentNullException">
        /// documentBinding
        /// or
        /// scope
        /// </exception>
        private void LoadBindingPropertiesFromForm(ref string xpathContext, string xpathAttribute, bool? append, DocumentTemplateBindingServer documentBinding, IScopeable scope, string containerXpath, bool isContextedScope)
        {
            // This runs before the null check on documentBinding. For AdminScope the store xpath
            // is always overwritten, even with an empty value.
            if (isContextedScope || !string.IsNullOrEmpty(xpathAttribute))
            {
                    // The binding is this call's copy of the cached one, so this assignment is not
                    // seen by later calls.
                    documentBinding.Xpath = xpathAttribute;
            }

            if (documentBinding == null)
            {
                throw new ArgumentNullException("documentBinding");
            }
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // The DocumentEntity is not the same as the case ( application )  - use the specified one .
            if (!isContextedScope && string.IsNullOrEmpty(xpathContext) && !documentBinding.ContextEntity.CatalogName.Equals(scope.Definition.getApplication()))
            {
                var context = documentBinding.ContextEntity.CatalogName;

                // Case with formula with master entity attr 
                if (!context.Contains(".") && !XpathExists(scope, context))
                {
                    CEntity scopeEntity = CEntityManager.GetEntity(scope.Definition.getApplication());
                    string cleanMaster = context;
                    if (scopeEntity.Type == Prirenor.Interfaces.Entities.EntityType.Master)
                    {
                        if (!scopeEntity.Attributes.ContainsKey(cleanMaster))
                        {
                            // In case of the xpath is an attribute name instead a relational name.
                            // for example Case_owner instead of case_owner_entity_association 
                            foreach (CAttribute entityAttribute in scopeEntity.Attributes.Values)
                            {
                                if (entityAttribute.RelatedEntity != null && entityAttribute.RelatedEntity.Name.Equals(cleanMaster))
                                {
                                    cleanMaster = entityAttribute.Name;
                                    break;
                                }
                            }
                        }
                        context = cleanMaster;
                    }
                }

                // Checks if the context is a root entity, in that case evaluate xpaths without context
                documentBinding.UsedEntityContext = !context.Equals(documentBinding.ContextEntity.CatalogName);
                if (documentBinding.UsedEntityContext)
                {
                    xpathContext = context;
                }
                else
                {
                    xpathContext = GetXPathContext(documentBinding.ContextEntity, scope);
                }

                // Drawer case.
                if (!string.IsNullOrEmpty(containerXpath))
                {
                    xpathContext = containerXpath;
                }
            }
            else if (!isContextedScope)
            {
                if (!string.IsNullOrEmpty(containerXpath))
                {
                    xpathContext = XPathUtil.concatXPath(xpathContext, containerXpath);
                }

                documentBinding.UsedEntityContext = false;
            }

            // A null append keeps the binding's configured AppendDocuments value. This writes only
            // to this call's copy of the binding.
            if (append != null)
            {
                documentBinding.AppendDocuments = (bool)append;
            }
        }

        private static string GetXPathContext(Entity contextEntity, IScopeable scope)
        {
            return (XpathExists(scope, contextEntity.Source))
                       ? contextEntity.Source
                       : contextEntity.CatalogName;
        }

        /// <summary>
        /// Stores the documents.
        /// </summary>
        /// <param name="documentBinding">The document binding.</param>
        /// <param name="documentsToStore">The documents to store.</param>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="xpathContext">The context xpath.</param>
        private void StoreDocuments(DocumentTemplateBindingServer documentBinding, DocumentGenerated[] documentsToStore, IScopeable scope, string xpathContext)
        {
            // The extension is declared outside the loop, so an export format not listed in the
            // switch (DOCM) reuses the previous document's extension, or an empty one for the
            // first document.
            string extension = string.Empty;

            foreach (DocumentGenerated document in documentsToStore)
            {
                switch (document.configuration.ExportTo)
                {
                    case DocumentTemplatesExportFormats.DOCX:
                        extension = "docx";
                        break;
                    case DocumentTemplatesExportFormats.PDF:
                    case DocumentTemplatesExportFormats.PDFA1a:
                    case DocumentTemplatesExportFormats.PDFA1b:
                    case DocumentTemplatesExportFormats.PDFA2a:
                    case DocumentTemplatesExportFormats.PDFA2b:
                    case DocumentTemplatesExportFormats.PDFA3a:
                    case DocumentTemplatesExportFormats.PDFA3b:
                        extension = "pdf";
                        break;
                    case DocumentTemplatesExportFormats.NATIVE:
                        if (IsEnableDocmExtension(document))
                        {
                            extension = "docm";
                        }
                        else
                        {
                            extension = document.Document.NativeFormatExtension;
                        }
                        break;
                }

                // A custom extension from the configuration overrides the one derived from the
                // export format.
                var documentExtension = string.IsNullOrEmpty(document.CustomExtension) ? extension : document.CustomExtension;

                var documentName = document.DocumentName + "." + documentExtension;
                string xpathAttribute = documentBinding.Xpath;

                xpathAttribute = CalculateXpathStore(scope, xpathContext, xpathAttribute);

                // When not appending, an existing file with the same name is removed so it is
                // replaced. When appending, a numbered name is chosen instead.
                if (!documentBinding.AppendDocuments)
                {
                    RemoveDocumentIfExist(scope, xpathAttribute, documentName);
                }
                else
                {
                    documentName = BuildFileNameWhenAppend(scope, xpathAttribute, documentName);
                }

                // A new file relation is added on every call, whether or not a file was removed
                // first.
                var record = (FileUploadRecord)scope.addRelation(xpathAttribute);

                StoreDocument(GenerateExportFile(document.Document, document.configuration), documentName, record);
            }
        }

        /// <summary>
        /// Determines whether [is enable docm extension] [the specified new document].
        /// </summary>
        /// <param name="newDocument">The new document.</param>
        /// <returns>
        ///   <c>true</c> if [is enable docm extension] [the specified new document]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsEnableDocmExtension(DocumentGenerated newDocument)
        {
            return Prirenor.Settings.CAppSettingsExtensions.GetBoolean(Prirenor.Settings.CSettingsFactory.Settings, "ENABLE_DOCM_FILE", false) && newDocument.Document.HasMacros();
        }

        /// <summary>
        /// Evaluates the xpathStore with the used xpathContext.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="xpathContext"></param>
        /// <param name="xpathStore"></param>
        /// <returns></returns>
        private string CalculateXpathStore(IScopeable scope, string xpathContext, string xpathStore)
        {
            try
            {
                string[] calculatedSplitXpath = xpathStore.Split('.');

                // Prefixing is skipped when the store path already starts with the context segment
                // or when the context does not resolve.
                if (!string.IsNullOrEmpty(xpathContext) && !calculatedSplitXpath[0].Equals(xpathContext) && XpathExists(scope, xpathContext))
                {
                    string result;

                    // This drops the leading segment of the store path one step at a time until
                    // context + remainder resolves in the scope. For example, context "Order[1]"
                    // and store "Case.Order.Files" first try "Order[1].Case.Order.Files", then
                    // "Order[1].Order.Files", then "Order[1].Files". If nothing resolves, the last
                    // attempt is returned anyway.
                    do
                    {
                        result = $"{xpathContext}.{xpathStore}";
                        xpathStore = xpathStore.Contains(".") ? xpathStore.Substring(xpathStore.IndexOf('.') + 1) : string.Empty;
                    }
                    while (!XpathExists(scope, result) && !string.IsNullOrEmpty(xpathStore));

                    return result;
                }

                return CalculateSubXpathStore(scope, xpathContext, xpathStore);
            }
            catch
            {
                return CalculateSubXpathStore(scope, xpathContext, xpathStore);
            }
        }

        /// <summary>
        /// Evaluates the xpathStore with a subset of the used xpathContext.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="xpathContext"></param>
        /// <param name="xpathStore"></param>
        /// <returns></returns>
        private static string CalculateSubXpathStore(IScopeable scope, string xpathContext, string xpathStore)
        {
            // This drops only the first segment; a store path with no dot is kept whole, because
            // IndexOf gives -1 and Substring(0) returns the full string.
            string calculatedXpath = xpathStore.Substring(xpathStore.IndexOf('.') + 1);

            if (!string.IsNullOrEmpty(xpathContext))
            {
                calculatedXpath = xpathContext + "." + calculatedXpath;
            }

            if (XpathExists(scope, calculatedXpath))
            {
                return calculatedXpath;
            }

            // With no context, an unresolved path falls back to the original store xpath. With a
            // context, the context-prefixed path is returned even when it does not resolve.
            if (string.IsNullOrEmpty(xpathContext))
            {
                return xpathStore;
            }

            return calculatedXpath;
        }

        /// <summary>
        /// Checks that exists the specified xpath.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        private static bool XpathExists(IScopeable scope, string xpath)
        {
            // Existence means getXPath does not throw; a path that resolves to null still counts
            // as existing.
            bool xpathExists = true;

            try
            {
                scope.getXPath(xpath);
            }
            catch //getXpath throw en exception in case of the xpath doesn't exists
            {
                xpathExists = false;
            }

            return xpathExists;
        }

        /// <summary>
        /// Check whether exist a document with the same name and create a new one increasing number name if it did.
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="originalFilename">Name of the original file.</param>
        /// <returns></returns>
        private static string BuildFileNameWhenAppend(IScopeable scope, string xpath, string originalFilename)
        {
            String filename = originalFilename;
            // Only the first two dot-separated parts are used, so a name like "a.b.docx" loses
            // everything after "b" when it is renumbered.
            String[] extension = originalFilename.Split('.');

            String xpathFile = xpath + "[fileName='" + filename + "']";
            Object documentAlreadyCreated = scope.getXPath(xpathFile);
            if (documentAlreadyCreated != null)
            {
                // The number starts at 1 so that a first duplicate becomes "<name>2.<ext>".
                // Existing numbered copies push it past the highest found; for example,
                // "Report3.pdf" present gives "Report4.pdf".
                Int32 max = 1;
                xpathFile = xpath;
                PrirenorArrayList documents = (PrirenorArrayList)scope.getXPath(xpathFile);
                foreach (FileUploadRecord doc in documents)
                {
                    // This is a substring match, so files whose names only contain the base name
                    // also take part in the numbering.
                    if (doc.fileName != null && doc.fileName.Contains(extension[0]))
                    {
                        String subSec = doc.fileName.Substring(doc.fileName.IndexOf(extension[0], StringComparison.Ordinal) + extension[0].Length);
                        Int32 num;
                        if (subSec.Contains(".") && Int32.TryParse(subSec.Substring(0, subSec.IndexOf('.')), out num))
                        {
                            if (num > max) { max = num; }
                        }
                    }
                }
                max++;
                filename = extension[0] + max + "." + extension[1];
            }

            return filename;
        }

        /// <summary>
        /// Removes the document if exist with the same name.
        /// </summary>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="filename">The filename.</param>
        private static void RemoveDocumentIfExist(IScopeable scope, string xpath, string filename)
        {
            string xpathFile = xpath + "[fileName='" + filename + "']";
            object documentAlreadyCreated = scope.getXPath(xpathFile);
            if (documentAlreadyCreated != null)
            {
                scope.removeRelation(xpathFile, true);
            }
        }

        /// <summary>
        /// Stores the document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="record">The file upload record to be stored.</param>
        private static void StoreDocument(byte[] document, string documentName, FileUploadRecord record)
        {
            // Only the file name part is stored, so any directory segments in the document name
            // are dropped.
            record.setXPath("fileName", Path.GetFileName(documentName));
            record.setXPath("data", UtilCommons.ArrayConvertToSByte(document));
        }

        /// <summary>
        /// Evaluates the document template binding.
        /// </summary>
        /// <param name="documentTemplateBinding">The document template binding.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="apiWorkitem">The API workitem.</param>
        /// <param name="mapInfo">The map information.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="culture">The application culture.</param>
        /// <returns>
        /// An arrays of document generated.
        /// </returns>
        private DocumentGenerated[] EvaluateDocumentTemplateBinding(DocumentTemplateBindingServer documentTemplateBinding, CCredential credential, ICAPIWorkItem apiWorkitem, MapInfoProvider mapInfo, string xpathContext, System.Globalization.CultureInfo culture)
        {
            using (((DiagnosticEvent)(BATime)"EvaluateBinding")["BindingName", documentTemplateBinding.BindingName])
            {
                var result = new List<DocumentGenerated>();

                var documentName = string.Empty;

                try
                {
                    foreach (var configuration in documentTemplateBinding.Configurations)
                    {
                        bool evaluateValueOfConfiguration = true;
                        documentName = configuration.DocumentName;
                        if (configuration.HasRule)
                        {
                            // Rules need a context; when none is given, the file's context entity
                            // supplies it. The resolved value stays in effect for later
                            // configurations in this loop.
                            if (string.IsNullOrEmpty(xpathContext))
                            {
                                xpathContext = GetXPathContext(documentTemplateBinding.DocumentContextEntity, apiWorkitem.Scope);
                            }

                            // The rule result is converted with Convert.ToBoolean, so a null
                            // result counts as false and the configuration is skipped.
                            evaluateValueOfConfiguration = Convert.ToBoolean(CRuleEngine.evalRule(CRuleManager.getRule(configuration.IdRule), apiWorkitem.Scope, string.Empty, xpathContext, credential, apiWorkitem, 0L));
                        }

                        if (evaluateValueOfConfiguration)
                        {
                            IDocumentTemplateServer documentTemplate = LoadFromStoreDocumentTemplate(configuration);
                            if (documentTemplate != null)
                            {                               
                                // Update culture in the mapping, with the configuration culture
                                GetConfigurationCulture(mapInfo, culture, configuration);
                                IDocument document = ReplaceDocumentTemplate(documentTemplateBinding, configuration, documentTemplate, credential, apiWorkitem.Scope, mapInfo, xpathContext, culture);

                                result.Add(new DocumentGenerated { configuration = configuration, Document = document, DocumentName = configuration.DocumentName, CustomExtension = configuration.CustomExtension });
                            }
                        }
                    }

                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    _eventLogService.WriteErrorInEventLog($"Error generating case DocumentTemplate: {documentName}{Environment.NewLine}Error Message: {ex.Message}{Environment.NewLine}StackTrace: {ex.StackTrace}");
                    throw new ApplicationException($"{ex.Message} on template '{documentTemplateBinding.BindingName}' in task '{apiWorkitem.Task.DisplayName}'", ex);
                    
                }
                               
            }
        }

        /// <summary>
        /// Get culture of configuration and set it in mapping
        /// </summary>
        /// <param name="mapInfo">The map information.</param>
        /// <param name="culture">The application culture.</param>
        /// <param name="configuration">The configuration.</param>
        private void GetConfigurationCulture(MapInfoProvider mapInfo, System.Globalization.CultureInfo culture, DocumentTemplateBindingConfigurationServer configuration)
        {
            // Use Culture of Configuration if exist, another way assign Culture defined in the session
            if (!string.IsNullOrEmpty(configuration.Culture))
            {
                // A configuration culture replaces the session culture for this map info and marks
                // the mapping as language-specific. The map info is shared across configurations,
                // so these flags carry over to the ones that follow.
                culture = System.Globalization.CultureInfo.GetCultureInfo(configuration.Culture);
                mapInfo.Culture = culture;
                mapInfo.MapInSpecificLanguage = true;
            }
            else
            {
                // Update culture in the mapping, if session set a culture the mapping will have that data
                if (culture != null)
                {
                    mapInfo.Culture = culture;
                }
            }
        }

        /// <summary>
        /// Loads the Rule from the BPM Store.
        /// </summary>
        /// <param name="configuration">The configuration document template.</param>
        /// <returns>
        /// The Rule from the store.
        /// </returns>
        private IRule LoadFromStoreRule(DocumentTemplateBindingConfigurationServer configuration)
        {
            IRule result;

            var cacheItem = CCacheManager.GlobalCache.GetItem("RUL", configuration.IdRule.ToString());

            if (cacheItem.Value == null)
            {
                result = GetRule(configuration.IdRule);
                CCacheManager.GlobalCache.Add("RUL", configuration.IdRule.ToString(), result);
            }
            else
            {
                result = cacheItem.Value as IRule;
            }

            return result;
        }

        private static IRule GetRule(Guid idRule)
        {
            return CRuleManager.getRule(idRule);
        }

        /// <summary>
        /// Loads the document template from the BPM store.
        /// </summary>
        /// <param name="configuration">The configuration document template.</param>
        /// <returns>
        /// The specified from the templates.
        /// </returns>
        private IDocumentTemplateServer LoadFromStoreDocumentTemplate(DocumentTemplateBindingConfigurationServer configuration)
        {
            // lazy loading for document
            IDocumentTemplateServer result = null;

            // Configurations without a mapping return null and are skipped by the caller.
            if (configuration.IdMapping != Guid.Empty)
            {
                // cache DTDOCS
                //if we have different configurations for the same template we need a uniq key for cache (can be the document id, but can be same template binded twice)
                var cacheKey = string.Format("{0}_{1}", configuration.IdMapping, configuration.IdDocumentTemplate.ToString());
                var cacheItem = CCacheManager.GlobalCache.GetItem("DTDOCS", cacheKey);

                DocumentTemplateJson documentTemplate = null;

                if (cacheItem.Value == null)
                {
                    documentTemplate = (DocumentTemplateJson)_metadataAdapterService.GetById(configuration.IdDocumentTemplate, LoadType.FullLoad);
                    CCacheManager.GlobalCache.Add("DTDOCS", cacheKey, documentTemplate);
                }
                else
                {
                    documentTemplate = cacheItem.Value as DocumentTemplateJson;
                }

                // A new template object is built and loaded on every call; only the template
                // metadata is cached.
                result = DocumentTemplateFactory.Instance.CreateDocumentTemplate(documentTemplate.Format);
                result.TemplateName = documentTemplate.TemplateName;
                result.Load(documentTemplate.Document);
            }

            return result;
        }

        private DocumentTemplateBindingServer LoadFromStoreDocumentTemplateBinding(Guid idDocumentTemplateBinding, IScopeable scope, bool isContextedScope)
        {
            DocumentTemplateBindingServer result;

            var key = idDocumentTemplateBinding.ToString();

            var cacheItem = CCacheManager.GlobalCache.GetItem("DTBIDNG", key);

            if (cacheItem.Value == null)
            {
                result = GetDocumentTemplateBinding(idDocumentTemplateBinding, scope, isContextedScope);
                // The entry is keyed by the binding id stored on the result, which is the same id
                // as the lookup key.
                CCacheManager.GlobalCache.Add("DTBIDNG", result.IdDocumentTemplateBinding.ToString(), result);
            }
            else
            {
                result = cacheItem.Value as DocumentTemplateBindingServer;
            }

            // Each call gets its own copy, as the caller sets its store xpath and options on it.
            return result.Clone();
        }

        /// <summary>
        /// Generates the export file.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        private static byte[] GenerateExportFile(IDocument document, DocumentTemplateBindingConfigurationServer configuration)
        {
            return document.Export(configuration.ExportTo);
        }

        /// <summary>
        /// Gets the document template binding.
        /// </summary>
        /// <param name="idDocumentTemplateBinding">The identifier document template binding.</param>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="scopeHasContext">Indicates if the current scope is contained or not.</param>
        /// <returns>The binding technical information.</returns>
        private DocumentTemplateBindingServer GetDocumentTemplateBinding(Guid idDocumentTemplateBinding, IScopeable scope, bool scopeHasContext)
        {
            List<DocumentTemplateBindingConfigurationServer> serverConfigurations = new List<DocumentTemplateBindingConfigurationServer>();
            DocumentTemplateBindingServer result = new DocumentTemplateBindingServer();

            DocumentTemplatesBindingJson documentBinding;
            // Metadata retrieval is not thread safe, so access is serialised through this lock
            // even though the manager is a singleton.
            lock (_metadataRetrievalLock)
            {
                documentBinding = (DocumentTemplatesBindingJson)_metadataAdapterService.GetById(idDocumentTemplateBinding, LoadType.FullLoad);
            }

            result.ContextEntity = GetEntityByIdWithCriticalSection(documentBinding.ContextEntity);

            LoadServerConfigurations(serverConfigurations, result, documentBinding);

            result.XpathMasive = documentBinding.XpathMasive?.Xpath;
            result.MasiveEntity = GetEntityByIdWithCriticalSection(documentBinding.XpathMasive?.ContextEntity);

            result.BindingName = documentBinding.Name;
            result.Configurations = serverConfigurations.ToArray();
            result.IdDocumentTemplateBinding = idDocumentTemplateBinding;
            Entity fileContextEntity = GetEntityByIdWithCriticalSection(documentBinding.XPathAttribute.ContextEntity);
            result.DocumentContextEntity = fileContextEntity;
            result.Xpath = GetDocumentTemplateXpath(result, documentBinding, fileContextEntity);
            return result;
        }

        private string GetDocumentTemplateXpath(DocumentTemplateBindingServer result, DocumentTemplatesBindingJson documentBinding, Entity fileContextEntity)
        {
            string xpathStore = string.Empty;

            if (fileContextEntity != null)
            {
                // When the file context is the massive entity, the attribute xpath is kept
                // relative because it is later resolved against each item xpath.
                xpathStore = (fileContextEntity.CatalogName.Equals(result.XpathMasive))
                                 ? documentBinding.XPathAttribute.Xpath
                                 : fileContextEntity.Source + "." + documentBinding.XPathAttribute.Xpath;
            }

            return xpathStore;
        }

        private Entity GetEntityByIdWithCriticalSection(Guid? entityGuid)
        {
            Entity result = null;
            if (entityGuid.HasValue)
            {
            lock (_metadataRetrievalLock)
            {
                    result = _entityCache.GetEntity(entityGuid.Value);
                }
            }
            return result;
        }

        private void LoadServerConfigurations(List<DocumentTemplateBindingConfigurationServer> serverConfigurations, DocumentTemplateBindingServer result, DocumentTemplatesBindingJson documentBinding)
        {
            foreach (var configuration in documentBinding.Configurations)
            {
                DocumentTemplateBindingConfigurationServer serverConfiguration = new DocumentTemplateBindingConfigurationServer();
                TemplateMappingJson mapping = configuration.Mapping;

                serverConfiguration.IdDocumentTemplate = mapping?.Template ?? Guid.Empty;
                serverConfiguration.ExportTo = DocumentTemplatesExportFormats.NATIVE;
                serverConfiguration.IdMapping = mapping?.Guid ?? Guid.Empty;
                serverConfiguration.CustomExtension = configuration.CustomExtension;
                serverConfiguration.Culture = configuration.Culture;
                GetConfigurationExportTo(configuration, serverConfiguration);

                // Both operands test the same condition, so HasRule is simply
                // RuleCondition.HasValue.
                var hasRule = serverConfiguration.HasRule = (configuration.RuleCondition.HasValue && configuration.RuleCondition.HasValue);
                if (hasRule)
                {
                    serverConfiguration.IdRule = configuration.RuleCondition.Value;
                }

                // This is set from the binding on every iteration; the value is the same each
                // time.
                result.AppendDocuments = documentBinding.AppendDocument;

                if (mapping != null)
                {
                    var bindingContextEntity = result.ContextEntity;
                    var documentTemplate = (DocumentTemplateJson)_metadataAdapterService.GetById(mapping.Template, LoadType.FullLoad);

                    serverConfiguration.MappingTags = _tagFactory.CreateMappedTags(mapping, documentTemplate, bindingContextEntity);

                    serverConfiguration.MappingInfoAndLayout = DocumentTemplateMappingUtil.ConvertToMappingInfoAndLayoutXml(mapping
                                                                                                                            , bindingContextEntity.CatalogName
                                                                                                                            , DocumentName);
                    // The file name falls back to the template's own name when the configuration
                    // gives none; with no mapping it stays empty, and such configurations are
                    // later skipped because IdMapping is Guid.Empty.
                    if (string.IsNullOrEmpty(configuration.DocumentName))
                    {
                        serverConfiguration.DocumentName = documentTemplate.TemplateName;
                    }
                    else
                    {
                        serverConfiguration.DocumentName = configuration.DocumentName;
                    }
                }
                else
                {
                    serverConfiguration.DocumentName = string.Empty;
                }

                serverConfigurations.Add(serverConfiguration);
            }
        }

        private static void GetConfigurationExportTo(DocumentTemplatesConfigurationJson configuration, DocumentTemplateBindingConfigurationServer serverConfiguration)
        {
            // Formats not listed here keep the Native default set earlier.
            switch (configuration.ExportFormat)
            {
                case ExportFormats.Native:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.NATIVE;
                    break;
                case ExportFormats.Word:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.DOCX;
                    break;
                case ExportFormats.Excel:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDF;
                    break;
                case ExportFormats.Pdf:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDF;
                    break;
                case ExportFormats.PdfA:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDFA1b;
                    break;
                case ExportFormats.OdtPdf:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDF;
                    break;
                case ExportFormats.OdsPdf:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDF;
                    break;
                case ExportFormats.HtmlPdf:
                    serverConfiguration.ExportTo = DocumentTemplatesExportFormats.PDF;
                    break;
            }
        }

        /// <summary>
        /// Replaces the document template with the specified values.
        /// </summary>
        /// <param name="documentBinding"></param>
        /// <param name="configuration">The configuration for the document template.</param>
        /// <param name="documentTemplate">The document template where to replace.</param>
        /// <param name="credential">The credential of executing user.</param>
        /// <param name="caseScope">The scope of the case.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="mapInfo">The map information.</param>
        /// <param name="culture">The application culture.</param>
        /// <returns>
        /// The document template with the values added.
        /// </returns>
        private IDocument ReplaceDocumentTemplate(DocumentTemplateBindingServer documentBinding, DocumentTemplateBindingConfigurationServer configuration, IDocumentTemplateServer documentTemplate, CCredential credential, IScopeable caseScope, MapInfoProvider mapInfo, string xpathContext, System.Globalization.CultureInfo culture)
        {
            Dictionary<ITag, IValue> replacements = new Dictionary<ITag, IValue>();
            XmlDocument xmlInternalMappingInfo = new XmlDocument();
            // A configuration with no mapped tags skips data retrieval, so the template is
            // returned with no replacements.
            if (configuration.MappingTags.Any())
            {
                xmlInternalMappingInfo.LoadXml(configuration.MappingInfoAndLayout);
                var jsonResult = mapInfo.GetBusinessDataFromMapInfo(xmlInternalMappingInfo);

                TraceTemplateValues(caseScope, documentTemplate.TemplateName, mapInfo.valueTraceInfo.ToString());

                JSONObject result = new JSONObject(jsonResult);

                // Business data is nested under the "doc" key, the DocumentName tag passed when
                // the mapping XML was built. If that key is missing or not an object, no tags are
                // replaced.
                if (result.has(DocumentName))
                {
                    result = result.get(DocumentName) as JSONObject;
                    if (result != null)
                    {
                        var docJsonKeys = result.keys();
                        foreach (NamedTag documentTag in configuration.MappingTags)
                        {
                            //This is the object in the JSONObject that was created from mappingInfoXml,
                            //it can be a JSONObject, a JSONArray (for tabled tags) or a primitive value (for image and literal tags).
                            object documentTagValue = GetObjectInJSON(documentTag, docJsonKeys, result);

                            if (documentTag is LiteralTag)
                            {
                                replacements.Add(documentTag, CreateStringValue(documentTag, documentTagValue, culture));
                            }
                            else if (documentTag is ImageTag)
                            {
                                replacements.Add(documentTag, CreateByteArrayValue(documentTag, documentTagValue, culture));
                            }
                            else if (documentTag is TabledTag tabledTag)
                            {
                                replacements.Add(tabledTag, CreateTabledValue(tabledTag, documentTagValue as JSONArray, culture));
                            }
                        }
                    }
                }
            }

            return documentTemplate.ReplaceTags(replacements);
        }

        private void TraceTemplateValues(IScopeable caseScope, string templateName, string data)
        {
            var collect = new StringBuilder();
            var caseNumber = caseScope.GetType().FullName == "PrireNor.ContextManager.AdminScope" ? "AdminScope" : caseScope.IdCase.ToString();
            collect.AppendLine($"CaseNumber: {caseNumber} - Document Template Name: {templateName}");
            collect.AppendLine("<" + templateName + ">");
            collect.AppendLine(data);
            collect.Append("</" + templateName + ">");

            // The trace text is built before the level check, so it is assembled even when Info
            // tracing is off.
            if (Tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Tracer.TraceInformation(collect.ToString());
            }
        }

        private static object GetObjectInJSON(NamedTag tag, IEnumerable<string> jsonKeys, JSONObject jsonData)
        {
            object tagValue = null;
            // Tags carrying a "sheet-name" property are looked up one level deeper, under the
            // object named by that sheet.
            if (!tag.Properties.ContainsKey("sheet-name"))
            {
                tagValue = jsonKeys.Contains(tag.TagName) ? jsonData.get(tag.TagName) : null;
            }
            else
            {
                var jsonSheet = (jsonKeys.Contains(tag.Properties["sheet-name"])
                                              ? jsonData.get(tag.Properties["sheet-name"])
                                              : null) as JSONObject;
                if (jsonSheet != null)
                    tagValue = jsonSheet.keys().Contains(tag.TagName) ? jsonSheet.get(tag.TagName) : null;
            }
            return tagValue;
        }

        private static StringValue CreateStringValue(ITag documentTag, object value, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return new StringValue(value.ToString());
            }
            return new StringValue(string.Empty);
        }

        private static ByteValue CreateByteArrayValue(ITag documentTag, object value, System.Globalization.CultureInfo culture)
        {
            byte[] val;

            if (value != null)
            {
                IEnumerable<char> data;
                // An image value given as an array uses the base64 "data" field of its first
                // element; otherwise the value's text is decoded as base64. A non-base64 value
                // throws FormatException.
                if (value is JSONArray firstValue)
                {
                    data = firstValue.getJSONObject(0).get("data").ToString().ToArray();
                }
                else
                {
                    data = value.ToString().ToCharArray();
                }
                val = Convert.FromBase64CharArray(data.ToArray(), 0, data.Count());
            }
            else
            {
                val = null;
            }

            var imageValue = new ByteValue(val);

            if (documentTag.FormatForValues != null)
            {
                imageValue.Formater = documentTag.FormatForValues;
                imageValue.Formater.Culture = culture;
            }

            return imageValue;
        }

        private static TabledValue CreateTabledValue(TabledTag documentTag, JSONArray arrayValue, System.Globalization.CultureInfo culture)
        {
            var rows = new List<TabledValueRow>();
            var cellValues = new List<IValue>();

            // JSONArray is not enumerable by C#
            if (arrayValue != null)
            {
                // JSONArray is indexed rather than enumerated. A missing or non-array value gives
                // a table with no rows.
                for (var i = 0; i < arrayValue.Length; i++)
                {
                    var arrayItem = arrayValue.getJSONObject(i);
                    // The list is reused across rows; each row takes its own copy through ToArray.
                    cellValues.Clear();
                    List<string> keys = arrayItem.keys().ToList();
                    foreach (NamedTag namedTag in documentTag.Columns)
                    {
                        var docTagValue = keys.Contains(namedTag.TagName) ? arrayItem.get(namedTag.TagName) : null;

                        if (namedTag is LiteralTag)
                        {
                            cellValues.Add(CreateStringValue(namedTag, docTagValue, culture));
                        }
                        else if (namedTag is ImageTag)
                        {
                            cellValues.Add(CreateByteArrayValue(namedTag, docTagValue, culture));
                        }
                        else if (namedTag is TabledTag subTag)
                        {
                            cellValues.Add(CreateTabledValue(subTag, docTagValue as JSONArray, culture));
                        }
                    }
                    rows.Add(new TabledValueRow(cellValues.ToArray()));
                }
            }

            return new TabledValue(rows.ToArray());
        }
    }
}

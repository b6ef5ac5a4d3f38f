using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    using System;
    using System.Collections.Generic;

    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Interop.DocumentTemplates;

    using PrireNor.Authentication;
    using PrireNor.PAL;
    using PrireNor.WFES;
    using System.Globalization;

    using PrireNor.Web.Interfaces.DocumentTemplates;

    /// <summary>
    /// Isolation Document Templates Facade Class
    /// </summary>    
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DocumentTemplatesFacade : IDocumentTemplatesFacade
    {
        /// <summary>
        /// The manager for DocumentTemplates
        /// </summary>
        private IDocumentTemplatesManager _manager;

        /// <summary>
        /// The loader for DocumentTemplates
        /// </summary>
        private IDocumentTemplatesLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplatesFacade" /> class.
        /// </summary>
        /// <param name="managerFactory">Document Templates Manager not isolated.</param>
        /// <param name="loaderFactory">Document Templates Loader not isolated.</param>
        public DocumentTemplatesFacade(IDocumentTemplatesManager managerFactory, IDocumentTemplatesLoader loaderFactory)
        {
            // Both dependencies are kept as given; the facade only casts arguments and forwards
            // calls.
            _manager = managerFactory;
            _loader = loaderFactory;
        }

        /// <summary>
        /// Create the document passing the name of the attachment attribute, document template id and it's aplication context as a params
        /// </summary>
        /// <param name="scope">Instance of caller scope</param>
        /// <param name="apiWorkItem">Active worItem</param>
        /// <param name="idDocumentTemplateBinding">Document template binding.</param>
        /// <param name="credential">Caller credential</param>
        /// <param name="xpathContext">Xpath context</param> 
        /// <param name="xpathAttribute">Xpath File atribute</param>
        /// <param name="append">True to append form fields</param>
        /// <param name="culture">User culture</param>
        /// <param name="containerXpath">Container Xpath that contains the attribute file</param>
        public void CreateDocument(
            IScopeable scope, 
            object apiWorkItem, 
            Guid idDocumentTemplateBinding, 
            object credential, 
            string xpathContext, 
            string xpathAttribute,
            bool? append,
            CultureInfo culture,
            string containerXpath = null)
        {
            // The work item is cast directly and throws if it is of another type. The credential
            // uses 'as', so a value of another type becomes null.
            _manager.CreateDocument(scope, (ICAPIWorkItem)apiWorkItem, idDocumentTemplateBinding, credential as CCredential, xpathContext, xpathAttribute, append, culture, containerXpath);
        }

        /// <summary>
        /// Concats the linked files from a specific form atribute.
        /// </summary>
        /// <param name="scope">Scope instance</param>
        /// <param name="xpathContext">Work item Xpath context</param>
        /// <param name="xpathAttribute">The form atribute Xpath</param>
        /// <returns>PDF stream file</returns>
        public byte[] ConcatFilesToPDF(IScopeable scope, string xpathContext, string xpathAttribute)
        {
            return _manager.ConcatFilesToPdf(scope, xpathContext, xpathAttribute);
        }

        /// <summary>
        /// Import document templates bdt
        /// </summary>
        /// <param name="bdtData">BDT data</param>
        public void ImportDocumentTemplatesBdtData(byte[] bdtData)
        {
            // Import is delegated to the loader, which also clears the related cache entries.
            _loader.ImportDocumentTemplatesBdtData(bdtData);
        }

        /// <summary>
        /// Gets the store document templates
        /// </summary>
        public List<DocumentTemplateJson> GetStoreDocumentTemplates()
        {
            return _manager.GetStoreDocumentTemplates();
        }

        /// <summary>
        /// Gets the store document templates bindings
        /// </summary>
        public List<DocumentTemplatesBindingJson> GetStoreDocumentTemplatesBindings()
        {
            return _manager.GetStoreDocumentTemplatesBindings();
        }

        /// <summary>
        /// Restore document template
        /// </summary>
        public void RestoreDocumentTemplate(Guid id)
        {
            _loader.RestoreDocumentTemplate(id);
        }

        /// <summary>
        /// Restore binding configuration
        /// </summary>
        public void RestoreDocumentTemplateBinding(Guid id)
        {
            _loader.RestoreDocumentTemplateBinding(id);
        }

        /// <summary>
        ///     Append document format
        /// </summary>
        /// <param name="files">The byte arrays to be unit in one document</param>
        /// <param name="exportFormat">Document format</param>
        public byte[] ConcatenateDocuments(List<byte[]> files, ExportType exportFormat)
        {
            // Every file is passed as is to the manager, which produces a single document in the
            // requested format.
            return this._manager.ConcatenateDocuments(files, exportFormat);
        }
    }
}

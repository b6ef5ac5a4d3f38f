/*
 * Resolves IDocumentTemplatesFacade from a SimpleInjectorImplementation that is set up for each
 * test instance. The constructor registers fakes for the catalog, event log, metadata manager and
 * entity cache, then lets the two modules register their own services. The catalog fake reads
 * _stored and records Add and Update calls in _added and _updated, so tests seed _stored and
 * assert on those lists. Bdt builds an import package through the same injector's IExportService,
 * and ImportDocumentTemplatesBdtData then reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Prirenor.DependencyInjector;
using Prirenor.MD.BusinessLogic;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.Metadata;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Cache.Entities;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Interop.DocumentTemplates;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces.DocumentTemplates;
using Xunit;

namespace PrireNor.DocumentTemplates.Tests
{
    /// <summary>
    /// Document templates through IDocumentTemplatesFacade as the program resolves it: DocumentTemplatesModule (013)
    /// and MetadataBusinessLogicModule (018, the BDT export service) on 059's injector, with the
    /// catalog (IMetadataAdapterService) faked.
    /// </summary>
    public class FacadeTests
    {
        /// <summary>
        /// Called once per test run, before any instance builds its injector.
        /// </summary>
        static FacadeTests()
        {
            Licensing.FirstAttempt();
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so these collections and the injector start
        /// empty every time.
        /// </summary>
        private readonly List<MetadataObjectAdapter> _added = new List<MetadataObjectAdapter>();
        private readonly List<MetadataObjectAdapter> _updated = new List<MetadataObjectAdapter>();
        private readonly Dictionary<Guid, MetadataObjectAdapter> _stored = new Dictionary<Guid, MetadataObjectAdapter>();
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public FacadeTests()
        {
            // The catalog holds what a test stores in _stored.
            var catalog = new Fake<IMetadataAdapterService>()
                .On("ExistsById", a => _stored.ContainsKey((Guid)a[0]))
                .On("GetById", a => _stored.TryGetValue((Guid)a[0], out var o) ? o : null)
                .On("GetAll", a => _stored.Values.Where(o => o.Type.Equals(a[0])).ToList())
                .On("Add", a => { _added.Add((MetadataObjectAdapter)a[0]); return null; })
                .On("Update", a => { _updated.Add((MetadataObjectAdapter)a[0]); return null; });
            // GetById returns null for an unknown id, GetAll returns the stored objects whose Type
            // equals the argument, and Add and Update return null after recording the object.
            _injector.RegisterInstance<IMetadataAdapterService>(catalog.Object);
            _injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().Object);
            _injector.RegisterInstance<IMetadataManager>(new Fake<IMetadataManager>().Object);
            _injector.RegisterInstance<IEntityCache>(new Fake<IEntityCache>().Object);
            new MetadataBusinessLogicModule().Configure(_injector);
            new DocumentTemplatesModule().Configure(_injector);
        }

        private byte[] Bdt(DocumentTemplateJson template, DocumentTemplatesBindingJson binding)
        {
            // The designer's export: the template added, then the binding written as a BDT package.
            var export = _injector.Resolve<IExportService>();
            // Each call uses a unique temporary name, and the file is deleted once its bytes have
            // been read.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bdt");
            // A null template exports the binding on its own, which is what the reimport test
            // relies on.
            if (template != null) export.AddDocumentTemplate(template);
            export.ExportBiniding(binding, file);
            byte[] bdt = File.ReadAllBytes(file);
            File.Delete(file);
            return bdt;
        }

        /// <summary>
        /// The facade is resolved again from the injector on every use.
        /// </summary>
        private IDocumentTemplatesFacade Facade => _injector.Resolve<IDocumentTemplatesFacade>();

        [Fact]
        public void ConcatenateDocumentsAppendsTheWordFilesInOrder()
        {
            var files = new List<byte[]> { Templates.Docx("First page"), new byte[0], Templates.Docx("Last page") };

            byte[] merged = Facade.ConcatenateDocuments(files, ExportType.Word);

            // The empty file stands as a blank document between the two.
            Assert.Equal("First page\n\nLast page", Templates.DocxText(merged));
        }

        [Fact]
        public void ConcatenateToPdfNeedsThePdfEngine()
        {
            // Even a single empty file is refused when PDF output is asked for.
            Assert.Throws<NotSupportedException>(() => Facade.ConcatenateDocuments(new List<byte[]> { new byte[0] }, ExportType.Pdf));
        }

        [Theory]
        [InlineData(ExportType.Word)]   // a text file is no Word document
        [InlineData((ExportType)0)]     // only Word or PDF output
        public void ConcatenateDocumentsRefusesWhatItCannotJoin(ExportType exportType)
        {
            var files = new List<byte[]> { Encoding.UTF8.GetBytes("plain text") };

            // Both rows throw InvalidOperationException: one for text bytes given as Word input,
            // and one for 0, which is neither Word nor PDF.
            Assert.Throws<InvalidOperationException>(() => Facade.ConcatenateDocuments(files, exportType));
        }

        [Fact]
        public void ImportBdtStoresANewBindingAndItsTemplate()
        {
            var template = new DocumentTemplateJson { Id = Guid.NewGuid(), TemplateName = "Letter", Format = "DOCX" };
            var binding = new DocumentTemplatesBindingJson { Id = Guid.NewGuid(), Name = "Letter binding" };
            byte[] bdt = Bdt(template, binding);

            Facade.ImportDocumentTemplatesBdtData(bdt);

            // The template is added before the binding, so it comes first in _added.
            Assert.Equal(2, _added.Count);
            Assert.Equal(template.Id, _added[0].Id);
            Assert.Equal(binding.Id, _added[1].Id);
        }

        [Fact]
        public void ReimportDropsTheCachedTemplatesOfTheStoredBinding()
        {
            var template = new DocumentTemplateJson { Id = Guid.NewGuid(), TemplateName = "Letter", Format = "DOCX" };
            var mapping = new TemplateMappingJson { Guid = Guid.NewGuid(), Template = template.Id.Value };
            var binding = new DocumentTemplatesBindingJson { Id = Guid.NewGuid(), Name = "Letter binding" };
            binding.Configurations.Add(new DocumentTemplatesConfigurationJson { Mapping = mapping });
            // Both objects are already in the catalog, so ExistsById answers true for each of
            // them.
            _stored[template.Id.Value] = template;
            _stored[binding.Id.Value] = binding;
            // What document generation cached for this binding's template (LoadFromStoreDocumentTemplate's key).
            string cacheKey = mapping.Guid + "_" + template.Id;
            PrireNor.Cache.CCacheManager.GlobalCache.Add("DTDOCS", cacheKey, template);

            // The binding alone is exported again (its template unchanged).
            Facade.ImportDocumentTemplatesBdtData(Bdt(null, binding));

            // The import evicts the cached template, updates the stored binding, and adds nothing
            // new.
            Assert.Null(PrireNor.Cache.CCacheManager.GlobalCache.GetItem("DTDOCS", cacheKey).Value);
            Assert.Equal(new[] { binding.Id }, _updated.Select(o => o.Id));
            Assert.Empty(_added);
        }

        [Fact]
        public void ImportOfWhatIsNoBdtFails()
        {
            // ThrowsAny also accepts subclasses of InvalidDataException, and nothing reaches the
            // catalog.
            Assert.ThrowsAny<InvalidDataException>(() => Facade.ImportDocumentTemplatesBdtData(Encoding.UTF8.GetBytes("not a bdt")));
            Assert.Empty(_added);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.Catalog;
using Prirenor.MD.BusinessEntities.DocumentTemplates;
using Prirenor.Injection.Attributes;
using PrireNor.Commons;
using PrireNor.DataServices;
using System.IO;

namespace Prirenor.MD.Services.DocumentTemplates
{
	/// <summary>
	/// Document Template services
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	public class DocumentTemplateServices : ServiceBase<DocumentTemplate>, IDocumentTemplateServices
	{
		/// <summary>
		/// Catalog services instance object
		/// </summary>
		private readonly ICatalogServices _catalogService;

		/// <summary>
		/// Import / Export Services
		/// </summary>
		private readonly IExportService _exportService;

		/// <summary>
		/// Constructor base
		/// </summary>
		/// <param name="catalogServices"></param>
		public DocumentTemplateServices(ICatalogServices catalogServices, IExportService exportService) : base(catalogServices)
		{
			this._catalogService = catalogServices;
			this._exportService = exportService;
		}

		/// <summary>
		/// This method gets the documents template by the specified parent identifier
		/// </summary>
		/// <param name="process">id Parent</param>
		/// <returns>item detail</returns>
		public new List<DocumentTemplate> GetByParentId(Guid? parentId)
		{
			// Each item is reloaded through GetById, so every template is returned fully loaded.
			IEnumerable<DocumentTemplate> documents = from documentTemplate in base.GetByParentId(parentId)
													  select GetById(documentTemplate.Id);

			// ToList runs every GetById load now instead of leaving it deferred.
			return documents.ToList();
		}

		/// <summary>
		/// Checks whether there are letter templates
		/// </summary>
		/// <returns>true if letter templates exist</returns>
		public bool HasLetters()
		{
			// The check is answered by the data context, not by this service's catalog.
			return DataContext.Template.HasLetters();
		}

		/// <summary>
		/// Gets document template using id
		/// </summary>
		/// <param name="idDocumentTemplate">Guid document template</param>
		/// <returns>Object <seealso cref="DocumentTemplate"/></returns>
		public DocumentTemplate GetWithAllReferencesById(Guid id)
		{
			DocumentTemplate documentTemplate = this.GetById(id);
			return documentTemplate;
		}

		/// <summary>
		/// Exports a document template to a zip file
		/// </summary>
		/// <param name="idDocumentTemplate">Document to be exported guid</param>
		/// <param name="fileName">Name of the zip file </param>
		public void ExportTemplate(Guid idDocumentTemplate, string fileName)
		{
			DocumentTemplate documentTemplate = this.GetById(idDocumentTemplate);

			//1. Add template to export data
			IExportService exporter = this._exportService;
			exporter.AddDocumentTemplate(documentTemplate);

			//2. Export and clear
			string metadata = exporter.Export();
			// The exporter instance is kept in a field, so it is cleared to keep a later export
			// from repeating this template.
			exporter.ClearData();

			//3. Save the file text
			string globalFile = Path.Combine(Path.GetTempPath(), "docTemplate_" + idDocumentTemplate + ".dat");
			File.WriteAllText(globalFile, metadata);

			//4. Compress it
			Compression.CompressFile(fileName, globalFile);

			//5. Delete global file
			File.Delete(globalFile);
		}
	}
}

using Prirenor.MD;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.DocumentTemplates;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PrireNor.DataServices;
using PrireNor.Commons;

namespace Prirenor.MD.Services.DocumentTemplates
{
	/// <summary>
	/// Document Template binding services
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	public class DocumentTemplateBindingServices : ServiceBase<DocumentTemplateBinding>, IDocumentTemplateBindingServices
	{
		/// <summary>
		/// Catalog services instance object
		/// </summary>
		private readonly ICatalogServices _catalogService;

		/// <summary>
		/// Binding configuardion serviecs instance
		/// </summary>
		private readonly IDocumentTemplateBindingConfigurationServices _documentTemplateBindingConfigurationServices;
		
		/// <summary>
		/// Mapping services instance
		/// </summary>
		private IMappingServices _mappingServices;

		/// <summary>
		/// Entity lockup service
		/// </summary>
		private readonly IEntityServices _entityServices;

		/// <summary>
		/// Import / Export Services
		/// </summary>
		private readonly IExportService _exportService;

		/// <summary>
		/// Constructor base
		/// </summary>
		/// <param name="catalogServices"></param>
		/// <param name="documentTemplateBindingConfigurationServices"></param>
		/// <param name="entityServices"></param>
		/// <param name="mappingServices"></param>
		public DocumentTemplateBindingServices(ICatalogServices catalogServices,
			IDocumentTemplateBindingConfigurationServices documentTemplateBindingConfigurationServices,
			IEntityServices entityServices,
			IMappingServices mappingServices,
			IExportService exportService)
			: base(catalogServices)
		{
			this._catalogService = catalogServices;
			this._documentTemplateBindingConfigurationServices = documentTemplateBindingConfigurationServices;
			this._entityServices = entityServices;
			this._mappingServices = mappingServices;
			this._exportService = exportService;
		}

		/// <summary>
		/// Gets document template using id
		/// </summary>
		/// <param name="id">Guid Binding</param>
		/// <returns>Object <seealso cref="DocumentTemplateBinding"/></returns>
		public new DocumentTemplateBinding GetById(Guid id)
		{
			// Loads the binding with all its metadata items. A null result means no binding has
			// this id, and the caller gets null.
			DocumentTemplateBinding binding = _catalogService.Load<DocumentTemplateBinding>(id, EMetadataItem.All);

			if (binding == null)
			{
				return null;
			}

			// This one context object is shared by the attribute XPath and by every link's
			// FromField. It only gets ids when a context entity is set; otherwise the links
			// receive an empty context.
			XPathContext globalContext = new XPathContext();

			if (binding.ContextEntity != null)
			{
				// Replaces the stored reference with the full entity from the entity services
				// before the XPath context is built from it.
				binding.ContextEntity = _entityServices.GetById(binding.ContextEntity.Id);
				BuildXpathContext(globalContext, binding);
			}
			// Configurations are loaded separately by parent id. This must happen before
			// SetXpathContextOnLinks, which walks them.
			binding.Configurations = _documentTemplateBindingConfigurationServices.GetByParentId(binding.Id);

			SetXpathContextOnLinks(globalContext, binding);
			return binding;
		}

		/// <summary>
		/// Adds a new document template
		/// </summary>
		/// <param name="documentTemplateBinding">Entity to insert <seealso cref="DocumentTemplateBinding"/></param>
		public new void Add(DocumentTemplateBinding documentTemplateBinding)
		{
			string exceptionMessageErrorTemp;
			string exceptionInnerMessageError;
			// With a single configuration, any exception from adding it propagates unchanged.
			if (documentTemplateBinding.Configurations.Count == 1)
			{
				try
				{
					foreach (DocumentTemplateBindingConfiguration documentTemplateBindingConfiguration in documentTemplateBinding.Configurations)
					{
						 this.AddBindingConfiguration(documentTemplateBinding,documentTemplateBindingConfiguration);
					}
				}
				catch (Exception)
				{
					throw;
				}

			}
			else
			{
				exceptionMessageErrorTemp = string.Empty;
				foreach (DocumentTemplateBindingConfiguration documentTemplateBindingConfiguration in documentTemplateBinding.Configurations)
				{
					try
					{
						AddBindingConfiguration(documentTemplateBinding, documentTemplateBindingConfiguration);
					}
					catch (Exception Ex)
					{
						if (string.IsNullOrEmpty(exceptionMessageErrorTemp))
						{
							// The header names the document of the first configuration that
							// failed; each failure line adds the configuration name, the message
							// and any inner message.
							exceptionMessageErrorTemp = string.Format("the following configurations has an error: {0} \n", documentTemplateBindingConfiguration.DocumentName);
						}

						exceptionInnerMessageError = string.Empty;
						if (Ex.InnerException != null)
						{
							exceptionInnerMessageError = Ex.InnerException.Message;
						}
						exceptionMessageErrorTemp += documentTemplateBindingConfiguration.Name+" : "+ Ex.Message + ". " + exceptionInnerMessageError + "\n";
						if (!string.IsNullOrEmpty(exceptionMessageErrorTemp))
						{
							this.RollbackAdd(documentTemplateBinding);
							throw new Exception(exceptionMessageErrorTemp);
						}
					}
				}

			}

			// The binding itself is saved only when no configuration above threw.
			base.Add(documentTemplateBinding);

		}

		/// <summary>
		/// Deletes a document template configuration
		/// </summary>
		/// <param name="documentTemplateBinding">Document template binding to clear <see cref="DocumentTemplateBinding"/></param>
		/// <param name="idConfiguration">Id Configuration</param>
		public void DeleteConfiguration(DocumentTemplateBinding documentTemplateBinding, Guid idConfiguration)
		{
			// No configurations means there is nothing to delete.
			if (documentTemplateBinding.Configurations == null)
			{
				return;
			}

			DocumentTemplateBindingConfiguration configurationToDelete = documentTemplateBinding.Configurations.Find(conf => conf.Id == idConfiguration);
			if (configurationToDelete == null)
			{
				return;
			}

			// The stored configuration is deleted first, so if the delete throws, the in-memory
			// list still holds it.
			_documentTemplateBindingConfigurationServices.Delete(idConfiguration);
			documentTemplateBinding.Configurations.Remove(configurationToDelete);
		}

		/// <summary>
		/// Deletes a document template binding and its configurations
		/// </summary>
		/// <param name="idBinding">Document template binding Id to be deleted</param>
		public void Delete(Guid idBinding)
		{			
			//1. Get the document template
			DocumentTemplateBinding documentTemplateBinding = this.GetById(idBinding);
			// An unknown id is a no-op.
			if (documentTemplateBinding == null)
				return;		

			//2. Deletes all configurations
			foreach (DocumentTemplateBindingConfiguration config in documentTemplateBinding.Configurations)
				_documentTemplateBindingConfigurationServices.Delete(config.Id);
			//3. Delete document template binding
			base.Delete(idBinding);
		}

		/// <summary>
		/// Gets document template binding using id Document Template
		/// </summary>
		/// <param name="idDocumentTemplate">Guid document template</param>
		/// <returns>Documents <seealso cref="DocumentTemplateBinding"/></returns>
		public List<DocumentTemplateBinding> GetByDocumentTemplate(Guid idDocumentTemplate)
		{
			var entities = from documentTemplateBinding in GetAll()
						   select GetById(documentTemplateBinding.Id);
			return null;
		}

		/// <summary>
		/// Exports a document template to a zip file
		/// </summary>
		/// <param name="idDocumentTemplateBinding">Document to be exported guid</param>
		/// <param name="fileName">Name of the zip file </param>
		public void ExportTemplate(Guid idDocumentTemplateBinding, string fileName)
		{
			// GetById fills in the configurations and mappings that the exporter walks.
			DocumentTemplateBinding binding = this.GetById(idDocumentTemplateBinding);

			//1. Add template to export data
			IExportService exporter = this._exportService;
			exporter.AddDocumentTemplateBinding(binding);

			//2. Export and clear
			string metadata = exporter.Export();
			// The exporter instance is kept in a field, so it is cleared to keep a later export
			// from repeating this binding.
			exporter.ClearData();

			//3. Save the file text
			string globalFile = Path.Combine(Path.GetTempPath(), "binding_" + idDocumentTemplateBinding + ".dat");
			File.WriteAllText(globalFile, metadata);

			//4. Compress it
			Compression.CompressFile(fileName, globalFile);

			//5. Delete global file
			File.Delete(globalFile);
		}

		/// <summary>
		/// Rollback document template binding data
		/// </summary>
		/// <param name="documentTemplateBinding">Document template binding <see cref="DocumentTemplateBinding"/></param>
		private void RollbackAdd(DocumentTemplateBinding binding)
		{			
			this.RollbackDocumentTemplateBinding(binding);
		}

		/// <summary>
		/// Rollback document template mapping data
		/// </summary>
		/// <param name="mapping">Document template binding <see cref="Mapping"/></param>
		private void RollbackDocumentTemplateMapping(Mapping mapping)
		{
			try
			{
				if (_mappingServices.ExistsById(mapping.Id))
				{
					_mappingServices.Delete(mapping.Id);
				}
			}
			catch (Exception)
			{
				throw; 
			}
		}

		/// <summary>
		/// Rollback document template binding configuration data
		/// </summary>
		/// <param name="binding">Document template binding Configuration <see cref="DocumentTemplateBindingConfiguration"/></param>
		private void RollbackDocumentTemplanteConfiguration(DocumentTemplateBindingConfiguration configuration)
		{
			try
			{
				// A mapping with an empty id was never stored, so there is nothing to remove.
				if (configuration.TemplateMapping != null && configuration.TemplateMapping.Id != Guid.Empty)
				{
					this.RollbackDocumentTemplateMapping(configuration.TemplateMapping);
				}				

				if (_documentTemplateBindingConfigurationServices.ExistsById(configuration.Id))
				{
					_documentTemplateBindingConfigurationServices.Delete(configuration.Id);
				}
			}
			catch (Exception)
			{ 
				throw; 
			}
		}

		/// <summary>
		/// Rollback document template binding data
		/// </summary>
		/// <param name="binding">Document template binding <see cref="DocumentTemplateBinding"/></param>
		private void RollbackDocumentTemplateBinding(DocumentTemplateBinding binding)
		{
			try
			{
				if (binding.Configurations != null)
				{
					foreach (DocumentTemplateBindingConfiguration configuration in binding.Configurations)
					{
						this.RollbackDocumentTemplanteConfiguration(configuration);
					}

					if (this.ExistsById(binding.Id))
					{
						base.Delete(binding.Id);
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Add binding document template configuration to avoid error in a validate proccess
		/// </summary>
		/// <param name="documentTemplateBinding">documentTemplateBinding Binding Configuration <see cref="DocumentTemplateBinding"/></param>
		private void AddBindingConfiguration(DocumentTemplateBinding documentTemplateBinding, DocumentTemplateBindingConfiguration documentTemplateBindingConfiguration)
		{
			
			// The id and name must be settled here, before the mapping's ParentId and both adds
			// use the configuration id.
			documentTemplateBindingConfiguration.ParentId = documentTemplateBinding.Id;
			if (documentTemplateBindingConfiguration.Id == Guid.Empty)
			{
				documentTemplateBindingConfiguration.Id = Guid.NewGuid();
				// For example, the name becomes DtBngCnf_ followed by the new guid.
				documentTemplateBindingConfiguration.Name = String.Format("DtBngCnf_{0}", documentTemplateBindingConfiguration.Id);
			}

			if (documentTemplateBindingConfiguration.TemplateMapping != null)
			{
				documentTemplateBindingConfiguration.TemplateMapping.ParentId = documentTemplateBindingConfiguration.Id;
				// The mapping is stored before its configuration.
				_mappingServices.Add(documentTemplateBindingConfiguration.TemplateMapping);
			}
			_documentTemplateBindingConfigurationServices.Add(documentTemplateBindingConfiguration);				
		}

		/// <summary>
		/// Build Xpath context
		/// </summary>
		/// <param name="xPathContext">xpath context <see cref="XPathContext"/></param>
		/// <param name="documentTemplate">document template binding <see cref="DocumentTemplateBinding"/></param>
		private void BuildXpathContext(XPathContext xPathContext, DocumentTemplateBinding documentTemplateBinding)
		{
			// Both the context entity id and the global context id are set to the id of the entity
			// found through the data context.
			var entity = PrireNor.DataServices.DataContext.Entities.GetObjectByGuid<Prirenor.BusinessEntities.Entities.Entity>(documentTemplateBinding.ContextEntity.Id);
			xPathContext.IdContextEntity = xPathContext.IdGlobalContext = entity.Id;

			// The mass XPath gets its own context only when it has a non-empty value and a mass
			// context entity is set.
			if (documentTemplateBinding.XpathMasive != null && documentTemplateBinding.ContextMasive != null && !string.IsNullOrEmpty(documentTemplateBinding.XpathMasive.XPathValue))
			{
				documentTemplateBinding.XpathMasive.Context = new XPathContext
				{
					IdContextEntity = PrireNor.DataServices.DataContext.Entities.GetObjectByGuid<Prirenor.BusinessEntities.Entities.Entity>(documentTemplateBinding.ContextMasive.Id).Id
				};
			}

			// The attribute XPath shares the same context object that is later given to the links.
			documentTemplateBinding.XPathAttribute.Context = xPathContext;
			
		}

		/// <summary>
		/// Sets Xpath context to the document template mapping binding <see cref="DocumentTemplateBinding"/>
		/// </summary>
		/// <param name="xPathContext">Xpath context</param>
		/// <param name="documentTemplate">Document template binding</param>
		private void SetXpathContextOnLinks(XPathContext xPathContext, DocumentTemplateBinding documentTemplateBinding)
		{
			// Only configurations with a template mapping have links to update.
			foreach (DocumentTemplateBindingConfiguration documentTemplateBindingConfiguration in documentTemplateBinding.Configurations.Where(conf => conf.TemplateMapping != null))
			{
				foreach (var link in documentTemplateBindingConfiguration.TemplateMapping.Links.Where(link => link.FromField != null))
				{
					link.FromField.Xpath.Context = xPathContext;
					// A SortFunction link gets a fresh context whose entity id is parsed from its
					// special function value.
					if (link.SpecialFunctionTo == "SortFunction")
					{
						link.FunctionXpathTo = link.FunctionXpathTo ?? new XpathElement();
						link.FunctionXpathTo.Context = new XPathContext();
						link.FunctionXpathTo.Context.IdContextEntity = GetSortFunctionContextEntityId(link.SpecialFunctionValueTo);
					}
				}

				// This pass also reaches SortFunction links without a FromField. Links that have
				// both are set twice, to the same value.
				foreach (var link in documentTemplateBindingConfiguration.TemplateMapping.Links.Where(link => link.SpecialFunctionTo != null))
				{
					if (link.SpecialFunctionTo == "SortFunction")
					{
						link.FunctionXpathTo = link.FunctionXpathTo ?? new XpathElement();
						link.FunctionXpathTo.Context = new XPathContext();
						link.FunctionXpathTo.Context.IdContextEntity = GetSortFunctionContextEntityId(link.SpecialFunctionValueTo);
					}
				}
			}
		}

		/// <summary>
		/// gets the valid Sort function value to Xpath
		/// </summary>
		/// <param name="SpecialFunctionValueTo"></param>
		/// <returns></returns>
		private int GetSortFunctionContextEntityId(string SpecialFunctionValueTo)
		{
			// Parses the text after the last '|', or the whole string if there is none. For
			// example, "a|b|42" gives 42 and "abc" gives 0. A null value throws.
			var contextEntity = 0;
			// checks if value is integer, take it or else clean it
			if (!int.TryParse(SpecialFunctionValueTo.Substring(SpecialFunctionValueTo.LastIndexOf('|') + 1), out contextEntity))
			{
				contextEntity = 0;
			}
			return contextEntity;
		}
	}
}

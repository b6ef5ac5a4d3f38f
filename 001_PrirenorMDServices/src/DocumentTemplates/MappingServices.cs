using System;
using System.Linq;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.MD.BusinessEntities;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.DocumentTemplates;

namespace Prirenor.MD.Services.DocumentTemplates
{
	/// <summary>
	/// Document Template services
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	public class MappingServices : ServiceBase<Mapping>, IMappingServices
	{
		/// <summary>
		/// Catalog services instance object
		/// </summary>
		private readonly ICatalogServices _catalogService;

		/// <summary>
		/// Constructor base
		/// </summary>
		/// <param name="processes"></param>
		public MappingServices(ICatalogServices catalogServices) : base(catalogServices)
		{
			this._catalogService = catalogServices;
		}

		/// <summary>
		/// Gets Mapping using id
		/// </summary>
		/// <param name="mappingId">Mapping Id</param>
		/// <returns>Object <seealso cref="Mapping"/></returns>
		public new Mapping GetById(Guid guid)
		{
			// Loads the mapping with all its metadata items; null means no mapping has this id.
			Mapping mapping = _catalogService.Load<Mapping>(guid, EMetadataItem.All);
			if (mapping != null && mapping.DocumentTemplate != null)
			{
				// The template reference inside the mapping is replaced by a fully loaded copy, so
				// exporters can serialize it whole.
				mapping.DocumentTemplate = _catalogService.Load<DocumentTemplate>(mapping.DocumentTemplate.Id, EMetadataItem.All);
			}
			return mapping;
		}
	}
}

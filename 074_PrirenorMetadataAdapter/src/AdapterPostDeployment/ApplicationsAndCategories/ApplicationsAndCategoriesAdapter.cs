/*
 * Turns catalog applications and categories into relational rows through two entry points. The
 * Studio overload takes typed Application and Category lists with an IRelationGuidId and delegates
 * to the mappers. The admin tool overload takes raw CatalogObjects with an IRelationalObjectUtil
 * and uses each row's MapFromCatalog. Both open a data provider from the given configuration only
 * to read the application-to-custom-column table once. They attach each application's custom
 * column GUID, or null, and return applications first, followed by categories.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Mappers;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Service.Interface;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Applications;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	internal class ApplicationsAndCategoriesAdapter : IApplicationsAndCategoriesAdapter, IAdapter
	{
		private readonly IDataProviderFactory _dataProviderFactory;

		public ApplicationsAndCategoriesAdapter(IDataProviderFactory dataProviderFactory)
		{
			_dataProviderFactory = dataProviderFactory;
		}

		/// <summary>
		/// This will be called from the Prirenor Studio
		/// </summary>
		public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
		{
			// Studio path: reads the typed lists from the set and hands them to
			// GetRelationalObjectList.
			var catalogApplications = catalogObjectsSet.Applications;
			var catalogCategories = catalogObjectsSet.Categories;

			return GetRelationalObjectList(relationGuidId, catalogApplications, catalogCategories, cConfiguration);
		}

		/// <summary>
		/// This will be called from the admin tool
		/// </summary>
		public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
		{
			var relationalObjects = new List<IRelationalObject>();
			// This provider exists only for the custom-column query. It is disposed before
			// categories are adapted, because categories need no database read.
			using (var dataProvider = _dataProviderFactory.CreateDataProvider(cConfiguration))
			{
				relationalObjects.AddRange(AdaptApplications(relationalObjectUtil, dataProvider, catalogObjectsSet.ApplicationsCatalog));
			}
			relationalObjects.AddRange(AdaptCategories(relationalObjectUtil, catalogObjectsSet.CategoriesCatalog));
			return relationalObjects;

		}
		private  List<IRelationalObject> AdaptApplications(IRelationalObjectUtil relationalObjectUtil, IDataProvider dataProvider, IEnumerable<CatalogObject> catalogApplications)
		{
			var relationalObjects = new List<IRelationalObject>();
			// The query runs once per call, and its dictionary is reused for every application in
			// the loop.
			var applicationCustomColumn = GetAplicationCustomColumn(GetDataSetOfCustomColumnsByApplication(dataProvider));
			
			foreach (var catalogApplication in catalogApplications)
			{
				var customColumnGuid = GetCustomColumnGuidByCatalogApplicationId(applicationCustomColumn, catalogApplication);   
				// MapFromCatalog does not set GuidCustomizedResult, so it is assigned afterwards
				// from the lookup.
				var appRelational = new ApplicationRelational();
				appRelational.MapFromCatalog(catalogApplication, relationalObjectUtil);
				appRelational.GuidCustomizedResult = customColumnGuid;
				relationalObjects.Add(appRelational);
			}
			return relationalObjects;
		}

		private  List<IRelationalObject> AdaptApplications(IRelationGuidId relationGuidId, IDataProvider dataProvider, List<Application> catalogApplications)
		{
			var applicationsMapper = new ApplicationsMapper();
			var relationalObjects = new List<IRelationalObject>();
			// Same single query as the CatalogObject overload, but mapping goes through
			// ApplicationsMapper and takes the GUID as an argument.
			var applicationCustomColumn = GetAplicationCustomColumn(GetDataSetOfCustomColumnsByApplication(dataProvider));
			
			foreach (var catalogApplication in catalogApplications)
			{
				var customColumnGuid = GetCustomColumnGuidByCatalogApplicationId(applicationCustomColumn, catalogApplication);                
				var applicationRelational = MapApplicationToRelational(relationGuidId, applicationsMapper, catalogApplication, customColumnGuid);

				relationalObjects.Add(applicationRelational);
			}

			return relationalObjects;
		}

		private DataSet GetDataSetOfCustomColumnsByApplication(IDataProvider dataProvider)
		{
			// The table name given here is the one GetAplicationCustomColumn reads back from the
			// DataSet.
			return dataProvider.RunQuery(ApplicationsAndCategoriesAdapterResource.GetCustomColumnFromApplication, "CustomColumnsByApplication");
		}

		private ApplicationRelational MapApplicationToRelational(IRelationGuidId relationGuidId, ApplicationsMapper applicationsMapper, Application catalogApplication, Guid? customColumnGuid)
		{
			return applicationsMapper.BuildDataRelational(catalogApplication, relationGuidId, customColumnGuid);
		}

		/// <summary>
		/// An application with no row in the query result gets null. For example, an application
		/// whose Id is absent from the dictionary ends with GuidCustomizedResult null.
		/// </summary>
		private Guid? GetCustomColumnGuidByCatalogApplicationId(Dictionary<Guid, Guid> applicationCustomColumn, CatalogObject catalogApplication)
		{
			if (!applicationCustomColumn.ContainsKey(catalogApplication.Id))
			{
				return null;
			}
			return applicationCustomColumn[catalogApplication.Id];
		}
		private Guid? GetCustomColumnGuidByCatalogApplicationId(Dictionary<Guid, Guid> applicationCustomColumn, Application catalogApplication)
		{
			// Requires Application.Id to have a value, since Id.Value throws on null.
			if (!applicationCustomColumn.ContainsKey(catalogApplication.Id.Value))
			{
				return null;
			}
			return applicationCustomColumn[catalogApplication.Id.Value];
		}

		private static Dictionary<Guid, Guid> GetAplicationCustomColumn(DataSet dataSet)
		{
			// Each row yields applicationGuid → CustomColumnGuid, both parsed from their string
			// form. ToDictionary throws on a repeated applicationGuid, and new Guid throws on text
			// that is not a GUID.
			return dataSet.Tables["CustomColumnsByApplication"]
				.AsEnumerable()
				.ToDictionary(d => new Guid(d["applicationGuid"].ToString()), d => new Guid(d["CustomColumnGuid"].ToString()));
		}

		/// <summary>
		/// Categories are mapped without any database access, one CategoriesMapper call per
		/// category, keeping input order.
		/// </summary>
		private   List<IRelationalObject> AdaptCategories(IRelationGuidId relationGuidId, List<Category> catalogCategories)
		{
			var categoriesMapper = new CategoriesMapper();
			var relationalObjects = new List<IRelationalObject>();
			
			foreach (var catalogCategory in catalogCategories)
			{
				relationalObjects.Add(categoriesMapper.BuildDataRelational(catalogCategory, relationGuidId));
			}

			return relationalObjects;
		}

		private List<IRelationalObject> AdaptCategories(IRelationalObjectUtil relationalObjectUtil, IEnumerable<CatalogObject> catalogCategories)
		{
			var relationalObjects = new List<IRelationalObject>();

			foreach (var catalogCategory in catalogCategories)
			{
				// Category ids, parent ids and the shortened name come from relationalObjectUtil
				// inside MapFromCatalog.
				var categoryRelational = new CategoryRelational();
				categoryRelational.MapFromCatalog(catalogCategory, relationalObjectUtil);
				relationalObjects.Add(categoryRelational);
			}

			return relationalObjects;
		}

		/// <summary>
		/// The result order is fixed: all applications, then all categories.
		/// </summary>
		private IEnumerable<IRelationalObject> GetRelationalObjectList(IRelationGuidId relationGuidId, List<Application> catalogApplications, List<Category> catalogCategories, CConfiguration configuration)
		{
			var relationalObjects = new List<IRelationalObject>();

			using (var dataProvider = _dataProviderFactory.CreateDataProvider(configuration))
			{
				relationalObjects.AddRange(AdaptApplications(relationGuidId, dataProvider, catalogApplications));
			}
			relationalObjects.AddRange(AdaptCategories(relationGuidId, catalogCategories));

			return relationalObjects;
		}
	}
}

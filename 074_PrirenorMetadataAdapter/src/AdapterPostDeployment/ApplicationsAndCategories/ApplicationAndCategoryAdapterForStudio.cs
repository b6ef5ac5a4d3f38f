/*
 * Saves a deployment catalog of applications and categories. The catalog is wrapped in a
 * CatalogObjectsSet with the serializer, and the applications-and-categories adapter turns it into
 * relational objects using the shared relation GUID-ID map and the provider's configuration. The
 * persister then turns those objects into bulk-copy scripts, which run one by one on a single data
 * provider. SaveApplication and SaveCategory take exactly the same path. The relation map is reset
 * afterwards in every case, and the provider is disposed only when it is not inside a transaction.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Service.Interface;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	internal class ApplicationAndCategoryAdapterForStudio : IApplicationAndCategoryAdapterForStudio
	{
		private readonly IAdapterPostDeploymentPersister _adapterPostDeploymentPersister;
		private readonly IMetadataSerializer _serializer;
		private readonly IDataProviderFactory _dataProviderFactory;
		private readonly IRelationGuidId _relationGuidId;
		private readonly IApplicationsAndCategoriesAdapter _applicationsAndCategoriesAdapter;

		public ApplicationAndCategoryAdapterForStudio(IAdapterPostDeploymentPersister adapterPostDeploymentPersister, IMetadataSerializer serializer, IDataProviderFactory dataProviderFactory, IRelationGuidId relationGuidId, IApplicationsAndCategoriesAdapter applicationsAndCategoriesAdapter)
		{
			_adapterPostDeploymentPersister = adapterPostDeploymentPersister;
			_serializer = serializer;
			_dataProviderFactory = dataProviderFactory;
			_relationGuidId = relationGuidId;
			_applicationsAndCategoriesAdapter = applicationsAndCategoriesAdapter;
		}

		public void SaveApplication(MD.Deployment.Catalog catalog)
		{
			SaveCatalog(catalog);
		}

		public void SaveCategory(MD.Deployment.Catalog catalog)
		{
			SaveCatalog(catalog);
		}

		private void SaveCatalog(MD.Deployment.Catalog catalog)
		{
			List<IRelationalObject> relationalObjects = null;
			var catalogObjectsSet = new CatalogObjectsSet(catalog, _serializer);

			try
			{
				// The cast expects a List back. The adapter's GetRelationalObjectList builds one
				// for this overload.
				relationalObjects = (List<IRelationalObject>)_applicationsAndCategoriesAdapter.GetRelationalObjects(catalogObjectsSet, _relationGuidId, _dataProviderFactory.GetConfiguration());

				var scripts = _adapterPostDeploymentPersister.GetScriptsBulkCopy(relationalObjects, _dataProviderFactory.GetConfiguration());

				Execute(scripts);
			}
			finally
			{
				// Reset sits in finally, so it runs whether mapping, script generation or
				// execution succeeds or throws.
				_relationGuidId.Reset();
			}
		}

		/// <summary>
		/// Execute queries (insert, update, delete)
		/// </summary>
		private void Execute(List<string> scripts)
		{
			// One provider serves every script in the list and is released once, after the loop.
			var dataProvider = _dataProviderFactory.GetDataProvider();
			try
			{
				foreach (var script in scripts)
				{
					// Null or empty scripts are skipped rather than sent to RunQuery.
					if (!string.IsNullOrEmpty(script))
					{
						dataProvider.RunQuery(script);
					}
				}
			}
			finally
			{
				DisposeDataProvider(dataProvider);
			}
		}

		/// <summary>
		/// A provider still in a transaction is left undisposed. A null provider is ignored.
		/// </summary>
		private static void DisposeDataProvider(IDataProvider m_oDataProvider)
		{
			if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
			{
				m_oDataProvider.Dispose();
			}
		}
	}
}

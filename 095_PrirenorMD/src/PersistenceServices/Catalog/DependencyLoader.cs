/*
 * Reads catalog objects and the references to them, from either the catalog tables or the override
 * tables, chosen on each call. Both public methods follow the same path: open a new data provider,
 * build a query for the given ids, run it into a named table, map each row into an entity, and
 * dispose the provider and dataset in a finally block. IsDevelopmentEnvironment picks the query
 * builder and table name, and is true in a development environment or while an upgrade is in
 * progress. The class is registered as a singleton, so the two builders created in the constructor
 * are shared by every call.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.DA;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Util;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;

namespace Prirenor.MD.PersistenceServices.Catalog
{
	/// <summary>
	/// Loads catalog objects and their references from the catalog or override tables
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class DependencyLoader : IDependencyLoader
	{
		private IDataProviderFactory _dataProviderFactory = null;
		IQueryBuilder _queryBuilder = null;
		IQueryBuilder _queryBuilderOverride = null;
		private IEnvironmentServices _environmentServices = null;
		private IResolvePersistence _resolvePersistence = null;

		public DependencyLoader(IDataProviderFactory dataProviderFactory, IQueryBuilderFactory queryBuilderFactory, IEnvironmentServices environmentServices, IResolvePersistence resolvePersistence)
		{
			_dataProviderFactory = dataProviderFactory;
			// Both builders are created once here, and each call only chooses between them.
			_queryBuilder = queryBuilderFactory.GetInstance(CatalogPersisterType.Catalog);
			_queryBuilderOverride = queryBuilderFactory.GetInstance(CatalogPersisterType.Override);
			_environmentServices = environmentServices;
			_resolvePersistence = resolvePersistence;
		}

		/// <summary>
		/// Loads a tree from the catalog (stored date)
		/// </summary>
		/// <param name="ids">Object ids</param>
		/// <returns>The list of found objects</returns>
		public List<CatalogObject> LoadTree(Guid[] ids)
		{
			var dataSet = default(System.Data.DataSet);
			List<CatalogObject> catalogObjects = new List<CatalogObject>();

			// A new provider is taken per call and disposed in the finally block, even if the
			// query or the row mapping throws.
			IDataProvider dataProvider = _dataProviderFactory.GetDataProvider();
			try
			{
				if (IsDevelopmentEnvironment())
				{
					string sqlQuery = _queryBuilder.BuildSelectObjectsTree(ids, dataProvider);
					// The table name given to RunQuery must match the name read on the next line;
					// otherwise Tables returns null and reading Rows throws.
					dataSet = dataProvider.RunQuery(sqlQuery, "BABIZAGICATALOG");

					foreach (System.Data.DataRow dataRow in dataSet.Tables["BABIZAGICATALOG"].Rows)
					{
						// A DBNull parent becomes a null ParentId. Ids are parsed from their
						// string form, so a value that is not a GUID throws FormatException.
						// objType is converted to int and cast with no range check, so an unknown
						// number gives an undefined Objects value.
						catalogObjects.Add(new CatalogObject
						{
							Id = new Guid(dataRow["guidObject"].ToString()),
							ParentId = dataRow["guidObjectParent"] is DBNull ? (Guid?)null : new Guid(dataRow["guidObjectParent"].ToString()),
							Name = dataRow["objName"].ToString(),
							Type = (Objects)Convert.ToInt32(dataRow["objType"])
						});
					}
				}
				else
				{
					// Same row mapping as the catalog branch, reading the same column names from
					// the override query's result.
					string sqlQuery = _queryBuilderOverride.BuildSelectObjectsTree(ids, dataProvider);
					dataSet = dataProvider.RunQuery(sqlQuery, "BAOVERRIDE");

					foreach (System.Data.DataRow dataRow in dataSet.Tables["BAOVERRIDE"].Rows)
					{
						catalogObjects.Add(new CatalogObject
						{
							Id = new Guid(dataRow["guidObject"].ToString()),
							ParentId = dataRow["guidObjectParent"] is DBNull ? (Guid?)null : new Guid(dataRow["guidObjectParent"].ToString()),
							Name = dataRow["objName"].ToString(),
							Type = (Objects)Convert.ToInt32(dataRow["objType"])
						});
					}
				}
			}
			finally
			{
				dataProvider.Dispose();
				// dataSet is still null if GetDataProvider succeeded but RunQuery threw, hence the
				// check.
				if (dataSet != null)
					dataSet.Dispose();
			}

			return catalogObjects;
		}

		/// <summary>
		/// Gets a reference to a list of objects
		/// </summary>
		/// <param name="ids">Object ids</param>
		/// <returns>The list of references to the objects</returns>
		public List<Reference> GetReferencesToObjects(Guid[] ids)
		{
			var dataSet = default(System.Data.DataSet);
			List<Reference> references = new List<Reference>();

			IDataProvider dataProvider = _dataProviderFactory.GetDataProvider();
			try
			{
				if (IsDevelopmentEnvironment())
				{
					string sqlQuery = _queryBuilder.BuildSelectReferencesToObjects(ids, dataProvider);
					dataSet = dataProvider.RunQuery(sqlQuery, "BACATALOGREFERENCE");

					foreach (System.Data.DataRow dataRow in dataSet.Tables["BACATALOGREFERENCE"].Rows)
					{
						// Every column must hold a GUID: DBNull turns into an empty string, which
						// new Guid rejects, so one null column aborts the whole load.
						references.Add(new Reference
						{
							Pointer = new Guid(dataRow["guidPointer"].ToString()),
							Referrer = new Guid(dataRow["guidObjectRef"].ToString()),
							Target = new Guid(dataRow["guidObjectTarget"].ToString())
						});
					}
				}
				else
				{
					string sqlQuery = _queryBuilderOverride.BuildSelectReferencesToObjects(ids, dataProvider);
					dataSet = dataProvider.RunQuery(sqlQuery, "BAOVERRIDEREFERENCE");

					foreach (System.Data.DataRow dataRow in dataSet.Tables["BAOVERRIDEREFERENCE"].Rows)
					{
						references.Add(new Reference
						{
							Pointer = new Guid(dataRow["guidPointer"].ToString()),
							Referrer = new Guid(dataRow["guidObjectRef"].ToString()),
							Target = new Guid(dataRow["guidObjectTarget"].ToString())
						});
					}
				}
			}
			finally
			{
				dataProvider.Dispose();
				if (dataSet != null)
					dataSet.Dispose();
			}
			return references;
		}

		/// <summary>
		/// Determines whether the catalog tables are used (development environment or upgrade in progress).
		/// </summary>
		private bool IsDevelopmentEnvironment()
		{
			// Either condition selects the catalog tables; for example, a non-development
			// environment in the middle of an upgrade still reads the catalog rather than the
			// override tables.
			return _environmentServices.IsDevelopmentEnvironment() || _resolvePersistence.IsUpgrading;
		}
	}
}

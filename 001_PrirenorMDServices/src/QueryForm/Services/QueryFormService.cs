using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.QueryForm.Entities;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.QueryForm.Services
{
	/// <summary>
	/// Registered as a singleton, so one instance serves every caller; it keeps no per-call state,
	/// only the catalog client.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class QueryFormService : IQueryFormServiceFacade
	{
		#region Fields

		private readonly ICatalogQLClientServices _catalogQlClientServices;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryFormService"/> class.
		/// </summary>
		/// <param name="catalogQlServices">The catalog ql services.</param>
		public QueryFormService(ICatalogQLClientServices catalogQlServices)
		{
			_catalogQlClientServices = catalogQlServices;
		}

		/// <summary>
		/// Gets the by id.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		public Prirenor.MD.Services.QueryForm.Entities.QueryForm GetById(Guid id)
		{
			var catalogObject = _catalogQlClientServices.Load(Objects.Query, id);
			return ConvertToQueryForm(catalogObject);
		}

		/// <summary>
		/// Gets the query forms by parent id.
		/// </summary>
		/// <param name="parentId">The parent id.</param>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetQueryFormsByParentId(Guid parentId)
		{
			// The parent id is spliced into the catalog query as text; a Guid prints with only hex
			// digits and hyphens, so it cannot break the JSON quoting.
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*"", ""where"": {""parentId"":[""" + parentId + @"""]}}]}";
			return GetList(query);
		}

		/// <summary>
		/// Gets the query forms by parent id.
		/// </summary>
		/// <param name="parentId">The parent id.</param>
		/// <param name="onlyNested">Search by querys with only nested level?</param>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetQueryFormsByParentId(Guid parentId, bool onlyNested)
		{
			// The tag filter compares against the lowercased flag, so "true" or "false" must match
			// how the OnlyNested tag is stored.
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*"", ""where"": {""parentId"":[""" + parentId + @"""] , ""tags"":""OnlyNested = '" + onlyNested.ToString().ToLower() + @"'""}}]}";
			return GetList(query);
		}

		/// <summary>
		/// Determines whether [exists by id] [the specified id].
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>
		///   <c>true</c> if [exists by id] [the specified id]; otherwise, <c>false</c>.
		/// </returns>
		public bool ExistsById(Guid id)
		{
			return _catalogQlClientServices.ExistsById(id, Objects.Query);
		}

		/// <summary>
		/// Saves the specified query form.
		/// </summary>
		/// <param name="queryForm">The query form.</param>
		public void Save(Prirenor.MD.Services.QueryForm.Entities.QueryForm queryForm)
		{
			_catalogQlClientServices.Save(ConvertToCatalogObject(queryForm));
		}

		/// <summary>
		/// Copies the processes between query forms.
		/// </summary>
		/// <param name="guidQueryFormFrom">From.</param>
		/// <param name="guidQueryFormTo">To.</param>
		public void CopyProcessesBetweenQueryForms(Guid guidQueryFormFrom, Guid guidQueryFormTo)
		{
			// Both link sets are read before any write, so links added in the loop are not checked
			// against each other; a process that appears twice in the source list would be saved
			// twice.
			var processes1 = DataContext.QueryForms.GetSelectedProcessesByQueryForm(guidQueryFormFrom);
			var processes2 = DataContext.QueryForms.GetSelectedProcessesByQueryForm(guidQueryFormTo);

			if (processes1.Count > 0)
			{

				foreach (var process in processes1)
				{
					// Skips processes the target already has, so running the copy again adds no
					// duplicate links; nothing is removed from the target.
					if (!processes2.Contains(process))
					{
						DataContext.QueryForms.SaveQueryFormProcessRelationship(guidQueryFormTo, process);
					}
				}
			}	
		}

		/// <summary>
		/// Deletes the specified id.
		/// </summary>
		/// <param name="id">The id.</param>
		public void Delete(Guid id)
		{
			_catalogQlClientServices.Delete(id);
		}

		/// <summary>
		/// Gets the list by query form type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetListByType(QueryFormType type)
		{
			// None means no type filter, so every query form is returned rather than searching for
			// a "none" tag.
			if (type == QueryFormType.All)
			{
				return GetAll();
			}

			// The enum name is lowercased, so QueryFormType.Report becomes queryType = 'report' in
			// the tag filter.
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*"", ""where"": {""tags"": ""queryType = '" + type.ToString().ToLower() + @"'""}}]}";
			return GetList(query);
		}

		/// <summary>
		/// Gets the list by query form type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="onlyNested">Search by querys with only nested level?</param>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetListByType(QueryFormType type, bool onlyNested)
		{
			if (type == QueryFormType.All)
			{
				return GetAll();
			}

			// Unlike the other OnlyNested filters, the flag here is not lowercased, so
			// bool.ToString gives "True" or "False" and matches only if the tag comparison ignores
			// case.
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*"", ""where"": {""tags"": ""queryType = '" + type.ToString().ToLower() + @"' AND OnlyNested = '" + onlyNested + @"'""}}]}";
			return GetList(query);
		}

		/// <summary>
		/// Gets all.
		/// </summary>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetAll()
		{
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*""}]}";
			return GetList(query);
		}

		/// <summary>
		/// Gets all.
		/// </summary>
		/// <param name="onlyNested">Search by querys with only nested level?</param>
		/// <returns></returns>
		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetAll(bool onlyNested)
		{
			var query = @"{""select"": [{""type"":""" + Objects.Query + @""", ""data"" : ""*"", ""where"": {""tags"":""OnlyNested = '" + (onlyNested.ToString().ToLower()) + @"'""}}]}";
			return GetList(query);
		}

		public List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetQueryFormsByEntity(Guid entityId)
		{
			// Query Template
			string query =
				@"{""select"":[{""type"":""FormClass"",""data"":""*"",""where"":{""parentId"":[""#ID#""]},""children"":[{""type"":""Query"",""data"":""*""}]}]}";

			// Query Assignation
			query = query.Replace("#ID#", entityId.ToString());

			var result = _catalogQlClientServices.Query(query);

			// Returns null rather than an empty list when no form class matches, so callers must
			// handle null.
			if (result == null || result.Count <= 0)
			{
				return null;
			}

			var list = new List<Prirenor.MD.Services.QueryForm.Entities.QueryForm>();

			foreach (var catalogObject in result)
			{
				// Query forms are taken from the FormClass children, not the top-level objects,
				// because the query selects form classes under the entity and nests Query objects
				// beneath them.
				foreach (var child in catalogObject.Children)
				{
					list.Add(new Prirenor.MD.Services.QueryForm.Entities.QueryForm()
					{
						DeployOnParent = child.DeployOnParent,
						Id = child.Id,
						Name = child.Name,
						ParentId = child.ParentId,

						DisplayName = GetIndexValueByTag(child, "DisplayNameValue", child.Name),
						Description = GetIndexValueByTag(child, "DescriptionValue", ""),
						HasOverride = false,

						Json = child.Content,

						Properties =
							child.Tags.ToDictionary(
								x => x.IndexName,
								y => y.Value)
					});
				}
			}

			return list;
		}

		#region Private Methods

		/// <summary>
		/// Converts to query form.
		/// </summary>
		/// <param name="catalogObject">The catalog object.</param>
		/// <returns></returns>
		private Prirenor.MD.Services.QueryForm.Entities.QueryForm ConvertToQueryForm(CatalogObject catalogObject)
		{
			// A missing catalog object gives null, so GetById returns null for an unknown id.
			if (catalogObject == null)
			{
				return null;
			}
			return new Prirenor.MD.Services.QueryForm.Entities.QueryForm()
			{
				DeployOnParent = catalogObject.DeployOnParent,
				Id = catalogObject.Id,
				Name = catalogObject.Name,
				ParentId = catalogObject.ParentId,

				DisplayName = GetIndexValueByTag(catalogObject, "DisplayNameValue", catalogObject.Name),
				Description = GetIndexValueByTag(catalogObject, "DescriptionValue", ""),
				HasOverride = false,

				Json = catalogObject.Content,

				Properties =
					catalogObject.Tags.ToDictionary(
						x => x.IndexName,
						y => y.Value)
			};
		}

		/// <summary>
		/// Converts to catalog object.
		/// </summary>
		/// <param name="queryForm">The query form.</param>
		/// <returns></returns>
		private CatalogObject ConvertToCatalogObject(Prirenor.MD.Services.QueryForm.Entities.QueryForm queryForm)
		{
			// A null form becomes a null catalog object, which is then handed to Save as is.
			if (queryForm == null)
			{
				return null;
			}

			// Only identity, type and content are copied; Properties, DisplayName and Description
			// are not written back, since on load they come from the catalog indexes.
			var result = new CatalogObject()
			{
				DeployOnParent = queryForm.DeployOnParent,
				Id = queryForm.Id,
				Name = queryForm.Name,
				ParentId = queryForm.ParentId,
				Type = Objects.Query,
				Content = queryForm.Json,
			};

			return result;
		}

		/// <summary>
		/// Gets the list.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		private List<Prirenor.MD.Services.QueryForm.Entities.QueryForm> GetList(string query)
		{
			// The result is enumerated without a null check, unlike GetQueryFormsByEntity.
			var list = _catalogQlClientServices.Query(query);
			return list.Select(catalogObject => new Prirenor.MD.Services.QueryForm.Entities.QueryForm()
			{
				DeployOnParent = catalogObject.DeployOnParent,
				Id = catalogObject.Id,
				Name = catalogObject.Name,
				ParentId = catalogObject.ParentId,

				DisplayName = GetIndexValueByTag(catalogObject, "DisplayNameValue", catalogObject.Name),
				Description = GetIndexValueByTag(catalogObject, "DescriptionValue", ""),
				HasOverride = false,

				Json = catalogObject.Content,

				Properties =
					catalogObject.Tags.ToDictionary(
						x => x.IndexName,
						y => y.Value)
			}).ToList();
		}

		/// <summary>
		/// Gets the index value by tag.
		/// </summary>
		/// <param name="catalogObject">The catalog object.</param>
		/// <param name="indexName">Name of the index.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		private string GetIndexValueByTag(CatalogObject catalogObject, string indexName, string defaultValue)
		{
			// Returns the first index with the given name; if none matches, the default is used,
			// e.g. the object Name for the display name.
			foreach (var indexValue in catalogObject.Tags.Where(indexValue => indexValue.IndexName == indexName))
			{
				return indexValue.Value;
			}

			return defaultValue;
		}


		#endregion
	}
}

/*
 * Carries everything the query engine needs for one entity search. BuildParameters fills most
 * fields but leaves CurrentPage, ExternalFilter, both culture fields, TranslateDiacriticsOnQuery
 * and IsQueryForm at their defaults.
 */
using System.Collections.Generic;
using PrireNor.WFES.Query;

namespace PrireNor.WFES.Query.Facade.Services
	{
	class EntityQueryParameters
		{
		public int RootEntity;
		public double CurrentPage;
		public int PageSize;
		public bool ShowDisabledInstances;
		public int? MaxRowsAllowed;
		public string AditionalWhereClause;
		public string ExternalFilter;
		public List<OutputInfo> OutputXPaths;
		public List<QuerySortInfo> SortedXPaths;
		public List<QueryParameter> Filters;
		public CultureInformation CultureInformation;
		public CultureInformation CultureInformationIn;
		public bool TranslateDiacriticsOnQuery;
		public bool AllowAllResults;
		public bool OnlyLocalInstances;
		public bool IsQueryForm;
		}
	}

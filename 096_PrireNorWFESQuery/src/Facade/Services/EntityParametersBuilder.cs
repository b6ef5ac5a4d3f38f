/*
 * Turns a query request into EntityQueryParameters, either from a typed EntityQueryDefinition or
 * from posted form fields. The definition path copies the settings and normalizes each filter
 * through ProcessQueryParameter. The form path makes two passes over the keys: the first reads
 * only internal keys, and the second, run after the root entity is resolved, builds output
 * columns, sort entries and filters through the nested QueryParamBuilder.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.MD;
using PrireNor.PAL.Util;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query.Processor;

namespace PrireNor.WFES.Query.Facade.Services
	{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	class EntityParametersBuilder : IEntityParametersBuilder
		{
		private readonly IParameterUtilServices _parameterUtilServices;

		public EntityParametersBuilder(IParameterUtilServices parameterUtilServices)
			{
			_parameterUtilServices = parameterUtilServices;
			}

		public EntityQueryParameters BuildParameters(EntityQueryDefinition entQuery)
			{
			var entityQueryParams = new EntityQueryParameters
				{
				RootEntity = entQuery.IdEntity
				};

			if (entQuery.Configuration.PageSize.HasValue)
				entityQueryParams.PageSize = entQuery.Configuration.PageSize.Value;

			entityQueryParams.ShowDisabledInstances = entQuery.Configuration.ShowDisabledInstances;
			entityQueryParams.MaxRowsAllowed = entQuery.MaxRowsAllowed;
			entityQueryParams.OnlyLocalInstances = entQuery.Configuration.OnlyLocalInstances;

			if (!string.IsNullOrEmpty(entQuery.AdditionalWhereClause))
				entityQueryParams.AditionalWhereClause = entQuery.AdditionalWhereClause;

			// Set parameters
			entityQueryParams.Filters = new List<QueryParameter>(entQuery.Parameters.Count);

			// Filters keep the definition's order, and an unsupported parameter type makes
			// ProcessQueryParameter throw, which aborts the whole build.
			foreach (var qp in entQuery.Parameters)
				entityQueryParams.Filters.Add(ProcessQueryParameter(qp));

			// Output xpaths
			entityQueryParams.OutputXPaths = entQuery.OutputXPaths.Select(xpath => new OutputInfo { XPath = xpath }).ToList();

			// Sorting info
			entityQueryParams.SortedXPaths = entQuery.SortInfo;

			return entityQueryParams;
			}

		public EntityQueryParameters BuildParameters(NameValueCollection keyValuesList)
			{
			var entityQueryParams = new EntityQueryParameters
				{
				Filters = new List<QueryParameter>(),
				OutputXPaths = new List<OutputInfo>(),
				SortedXPaths = new List<QuerySortInfo>()
				};

			short ordinal = 0;

			string sParamType = string.Empty;
			string sFieldId = string.Empty;
			var sParamSort = string.Empty;

			// Output ordinals are counted from here: the first pass adds one per internal key and
			// the second pass one per non-internal key. With one internal key, then an output key,
			// a filter key and another output key, the two outputs get 101 and 103.
			short iParamOutputOrder = 100;

			// Retrieve visible attributes
			foreach (string key in keyValuesList)
				{
				var values = keyValuesList.GetValues(key);
				if (!_parameterUtilServices.HasQueryValues(key, values)) continue;

				// Extract param type and the fieldid
				if (key.Length >= 2)
					{
					// Example: key "xxA__B" gives type "xx" and field path "A.B", while a
					// one-character key becomes its own type with an empty path.
					sParamType = key.Substring(0, 2);
					sFieldId = key.Substring(2).Replace("__", ".");
					}
				else
					{
					sParamType = key;
					sFieldId = "";
					}

				// Ignore Hidden
				if (sParamType == MagicFormDefs.pfxHidden)
					continue;

				var stParamInfo = _parameterUtilServices.GetQueryParamInfoFromName(sParamType, sFieldId);

				// This first pass keeps only internal keys; every other key is handled in the
				// second loop.
				if (!(sParamType == MagicFormDefs.pfxInternal 
					|| sParamType == MagicFormDefs.pfxInternalOutput 
					|| sParamType == MagicFormDefs.pfxInternalSort))
					continue;
				
				iParamOutputOrder++;
				
				// AllowAllResults is set only when the internal key's path is ALLRESULTS in any
				// letter case and its first value is exactly "1".
				if (stParamInfo.sPath.ToUpper() == "ALLRESULTS" && values[0] == "1")
					{
					entityQueryParams.AllowAllResults = true;
					}
				}

			var idForm = UtilCommons.NullToInt(keyValuesList["h_idQueryForm"]);
			// A non-null h_entityGuid must parse as a Guid or the constructor throws, and when it
			// is present it wins over h_idEnt.
			var entityMetadataGuid = keyValuesList["h_entityGuid"] != null ? new System.Guid(keyValuesList["h_entityGuid"]) : System.Guid.Empty;

			if (entityMetadataGuid != System.Guid.Empty)
				{
				entityQueryParams.RootEntity = CEntityManager.GetEntityIdFromGuid(entityMetadataGuid);
				}
			else
				{
				entityQueryParams.RootEntity = UtilCommons.NullToInt(keyValuesList["h_idEnt"]);
				}

			entityQueryParams.AditionalWhereClause = keyValuesList["h_additionalWhereClause"];
			// Checking null values

			if (keyValuesList["h_maxRowsAllowed"] != null)
				entityQueryParams.MaxRowsAllowed = System.Convert.ToInt32(keyValuesList["h_maxRowsAllowed"]);

			if (keyValuesList["h_showDisableInstances"] != null)
				entityQueryParams.ShowDisabledInstances = System.Convert.ToBoolean(keyValuesList["h_showDisableInstances"]);

			// The root entity must be resolved before this loop, since each BuildQueryParam call
			// resolves data types and headers against it.
			var parametersBuilder = new QueryParamBuilder(idForm);

			// Retrieve visible attributes
			foreach (string key in keyValuesList)
				{
				var values = keyValuesList.GetValues(key);
				values = CCasesQueryProcessor.ValidateJsonArray(values);

				if (!_parameterUtilServices.HasQueryValues(key, values))
					continue;

				// Extract param type and the fieldid
				if (key.Length >= 2)
					{
					sParamType = key.Substring(0, 2);
					sFieldId = key.Substring(2).Replace("__", ".");
					}
				else
					{
					sParamType = key;
					sFieldId = "";
					}

				// Ignore Hidden
				if (sParamType == MagicFormDefs.pfxHidden)
					continue;

				var stParamInfo = _parameterUtilServices.GetQueryParamInfoFromName(sParamType, sFieldId);

				if (!(sParamType == MagicFormDefs.pfxInternal || sParamType == MagicFormDefs.pfxInternalOutput || sParamType == MagicFormDefs.pfxInternalSort))
					{
					// Only output and sort keys get a nonzero ordinal, so other keys never become
					// output columns; sort keys are descending only when their first value equals
					// SortDescending, otherwise ascending, and all other keys get SortNone.
					ordinal = (sParamType == MagicFormDefs.pfxOutput || sParamType == MagicFormDefs.pfxSort) ? iParamOutputOrder : (short)0;

					// Sort direction
					sParamSort = sParamType == MagicFormDefs.pfxSort ? values[0] == MagicFormDefs.SortDescending ? MagicFormDefs.SortDescending : MagicFormDefs.SortAscending : MagicFormDefs.SortNone;

					var queryParam = parametersBuilder.BuildQueryParam(stParamInfo, entityQueryParams.RootEntity, ordinal, sParamSort, values);

					// Add to ouput?
					if (ordinal > 0)
						{
						// With a display attribute the output path points at that attribute, e.g.
						// path "A.B" with display "Name" gives "A.B.Name", while sorting still
						// uses the raw path.
						if (!string.IsNullOrWhiteSpace(queryParam.DisplayAttrib))
							entityQueryParams.OutputXPaths.Add(new OutputInfo { XPath = queryParam.AttributePath + "." + queryParam.DisplayAttrib, Title = queryParam.ColumnHeader });
						else
							entityQueryParams.OutputXPaths.Add(new OutputInfo { XPath = stParamInfo.sPath, Title = queryParam.ColumnHeader });
						}

					// Sort info
					if (sParamSort != MagicFormDefs.SortNone)
						entityQueryParams.SortedXPaths.Add(new QuerySortInfo { Xpath = stParamInfo.sPath, IsSortAscending = sParamSort == MagicFormDefs.SortAscending });

					// Parameters of type None add no filter, so pure output or sort keys only add
					// columns; types other than Scalar and Range add nothing either.
					if (queryParam.ParameterType != EParamType.None)
						{
						switch (queryParam.ParameterType)
							{
							case EParamType.Scalar:
								// An exact search becomes an ExactQueryParam and any other search
								// an approximate one, both carrying all values as an array.
								var scalarArray = queryParam.Values.ToArray();
								// add simple scalar filter
								if (queryParam.SearchType == ESearchType.Exact)
									entityQueryParams.Filters.Add(new ExactQueryParam { XPath = queryParam.AttributePath, Value = scalarArray });
								else
									entityQueryParams.Filters.Add(new ApproxQueryParam { XPath = queryParam.AttributePath, Value = scalarArray });
								break;
							case EParamType.Range:
								var rangeFilter = queryParam.Values[0] as CFilterRange;
								entityQueryParams.Filters.Add(new BetweenParameter { XPath = queryParam.AttributePath, FromValue = rangeFilter.From, ToValue = rangeFilter.To });
								break;
							}
						}
					// The counter advances for every non-internal key that gets here, filters
					// included, which is why output ordinals can skip numbers.
					iParamOutputOrder++;
					}
				}

			return entityQueryParams;
			}

		/// <summary>
		/// Normalizes one filter from the definition. Simple parameters get their value resolved to
		/// a string and the "__" in their XPath turned into "."; exact "NULL" or "NOT NULL" values,
		/// in any case, are swapped for IsNull or IsNotNull parameters on the same XPath. Between
		/// parameters pass through unchanged, and any other type throws.
		/// </summary>
		private static QueryParameter ProcessQueryParameter(QueryParameter param)
			{
			if (param is SimpleQueryParam)
				{
				// Make like type parametes start with '%'
				var val = RetrieveValue((SimpleQueryParam)param);

				if (param is FullLikeQueryParam && !string.IsNullOrEmpty(val))
					val = string.Concat("%", val);

				// Fix xpath
				param.XPath = param.XPath.Replace("__", ".");

				// check if we need to convert to null parameter
				if (param is ExactQueryParam && !string.IsNullOrEmpty(val))
					{
					QueryParameter nullParam = null;
					if (val.ToUpper() == "NULL")
						{
						nullParam = new IsNullQueryParam();
						}
					else if (val.ToUpper() == "NOT NULL")
						{
						nullParam = new IsNotNullQueryParam();
						}

					// build convert null param
					if (nullParam != null)
						{
						nullParam.XPath = param.XPath;
						param = nullParam;
						}
					}

				// Set value
				((SimpleQueryParam)param).Value = val;
				 
				return param;
				}
			if (param is BetweenParameter)
				{
				return param;
				}

			throw new System.Exception("Unsupported parameter type: " + param.GetType().Name);
			}

		/// <summary>
		/// Resolves a value to a string. A value beginning with "%7B" is URL-unescaped and parsed
		/// as a JSON object, and if parsing fails the raw value is kept. A JSON object becomes the
		/// surrogate key of the entity matching its business key, and a long array becomes a
		/// bracketed list such as "[3,7]". Anything else uses ToString, and null stays null.
		/// </summary>
		private static string RetrieveValue(SimpleQueryParam simpleParam)
			{
			object value = simpleParam.Value;
			if (value != null && value.ToString().IndexOf("%7B") == 0)
				{
				value = System.Uri.UnescapeDataString(value.ToString());

				try
					{
					value = new Prirenor.UtilCommon.JSON.JSONObject(value.ToString());
					}
				catch
					{
					value = simpleParam.Value;
					}
				}
			var jsonValues = value as Prirenor.UtilCommon.JSON.JSONObject;
			string returnValue = null;
			if (jsonValues != null)
				{
				returnValue = System.Convert.ToString(SerializationUtil.GetEntityByBusinessKey(jsonValues).SurrogateKeyValue);
				}
			else
				{
				if (value != null)
					{
					if (value.GetType().GetElementType() == typeof(long))
						{
						returnValue = "[" + string.Join(",", (long[])value) + "]";
						}
					else
						{
						returnValue = value.ToString();
						}
					}
				}

			return returnValue;
			}

		/// <summary>
		/// Pairs one form's header lookup with a culture-bound CQueryParamBuilder, so each form key
		/// can be turned into a CQueryParam with its data type, header and parsed values.
		/// </summary>
		private class QueryParamBuilder
			{
			private int _idForm;
			private CQueryParamBuilder _cparamBuilder;

			internal QueryParamBuilder(int idQueryForm)
				{
				Initialize(idQueryForm);
				}

			protected void Initialize(int idQueryForm)
				{
				// Initialize query form
				if (idQueryForm > 0)
					{
					// With no positive form id, _idForm stays 0, and that later skips the
					// column-header lookup.
					var queryForm = new CQueryForm(idQueryForm, 0);
					_idForm = queryForm.idForm;
					}

				// Initialize cparambuilder
				_cparamBuilder = new CQueryParamBuilder(CultureInformation.CurrentCulture());
				}

			public CQueryParam BuildQueryParam(QueryParamInfo stParamInfo, int idRootEntity, short iParamOutputOrder, string sParamSort, string[] arrsValues)
				{
				var qpParam = new CQueryParam();

				//Input parameters

				// Attribute path and data type
				qpParam.AttributePath = stParamInfo.sPath;
				qpParam.SetDataTypeFromPath(idRootEntity);

				// Get Column header from the form only if we have a QueryForm
				if (_idForm > 0)
					{
					// Get Column header from AttMD
					qpParam.SetColumnHeaderFromPath(stParamInfo, _idForm, idRootEntity);
					}

				// Non-text types accept a single comma-separated value as a list, e.g. "1,2,3"
				// becomes three values, while VarChar, NText, Object and Image keep commas as part
				// of the text.
				if (qpParam.DataType != EDataType.VarChar
					&& qpParam.DataType != EDataType.NText
					&& qpParam.DataType != EDataType.Object
					&& qpParam.DataType != EDataType.Image
					&& arrsValues.Length == 1
					&& arrsValues[0].IndexOf(",") != -1)
					{
					arrsValues = arrsValues[0].Split(',');
					}

				// Add value list
				var diacriticsFoundSearch = false;

				_cparamBuilder.AddParamValues(qpParam, arrsValues, stParamInfo, iParamOutputOrder, sParamSort, ref diacriticsFoundSearch);

				return qpParam;
				}
			}
		}
	}

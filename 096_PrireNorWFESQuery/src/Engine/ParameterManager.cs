/*
 * Numbers query parameters in the order they are added and keeps them for the caller to bind.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
	{
	class ParameterManager : IParameterManager
		{
		private const string ParamIdentifier = "@param";
		private readonly ParameterInfo _parameterInfo;

		public ParameterManager()
			{
			_parameterInfo = new ParameterInfo { ParamIndex = 0, ParamList = new List<SearchQueryParam>() };
			}

		public List<SearchQueryParam> Parameters => _parameterInfo.ParamList;

		public string AddNewParameter(SearchQueryParam newParam)
			{
			// The index is post-incremented, so names run "@param0", "@param1" and so on, and the
			// passed parameter's own ParamName is overwritten.
			newParam.ParamName = $"{ParamIdentifier}{_parameterInfo.ParamIndex++}";
			_parameterInfo.ParamList.Add(newParam);

			return newParam.ParamName;
			}
		}
	}

/*
 * Holds the running parameter counter and the collected parameters that one ParameterManager owns.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
	{
	class ParameterInfo
		{
		/// <summary>
		/// Current parameter index
		/// </summary>
		public int ParamIndex;

		/// <summary>
		/// List of paramters being used
		/// </summary>
		public List<SearchQueryParam> ParamList;
		}
	}

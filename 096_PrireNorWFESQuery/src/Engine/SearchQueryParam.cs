/*
 * A search parameter's name, data type, maximum length and value.
 */
using System;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
	internal struct SearchQueryParam
	{
		public string ParamName;
		public EDataType Type;
        public int MaxLength;
        public object Value;
	}
}

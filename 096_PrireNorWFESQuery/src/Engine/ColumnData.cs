/*
 * A column name together with its value, data type and size, as one record.
 */
using System;
using Prirenor.DA.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Engine
{
    internal struct ColumnData
	{
		public string ColumnName;
		public object Value;
		public EDataType Type;
		public int Size;
	}
}

using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Type of table
	public enum TableType
	{
		//Undefined 
		None = 0,

		/// <summary>
		/// This table is always required when a query combines more than one table
		/// </summary>
		Main = 1,

		/// <summary>
		/// Indicates tableBis the output table.
		/// </summary>
		Destiny = 2,

		/// <summary>
		/// Indicates a source table of a normal mapping;
		/// for example the XML normal fields table
		/// </summary>
		Source = 3,

		/// <summary>
		/// This table is related to a function instance
		/// </summary>
		Function = 4,

		/// <summary>
		/// Indicates a custom source table; for example the XML collection table
		/// </summary>
		Custom = 5
	}
}

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Util
{
	using System;
	using System.Collections.Generic;

	using Prirenor.UtilCommon.JSON;

	/// <summary>
	/// Both converters keep the array order and return an empty list for an empty array.
	/// </summary>
	internal class Utils
	{
		/// <summary>
		/// Convert JSON list to C# list
		/// </summary>
		public List<int> JsonToListInt(JSONArray elements)
		{
			var result = new List<int>();
			for (int i = 0; i < elements.Length; i++)
			{
				// Each element goes through Convert.ToInt32, so numeric strings convert and
				// non-numeric values throw a format error.
				result.Add(Convert.ToInt32(elements.get(i)));
			}
			return result;
		}

		/// <summary>
		/// Convert JSON list to C# list
		/// </summary>
		public List<string> JsonToList(JSONArray elements)
		{
			var result = new List<string>();
			for (int i = 0; i < elements.Length; i++)
			{
				result.Add(elements.getString(i));
			}
			return result;
		}
	}
}

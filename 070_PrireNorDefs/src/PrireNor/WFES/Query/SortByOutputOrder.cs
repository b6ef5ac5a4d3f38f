using System.Collections.Generic;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.WFES.Query
{
	public class SortByOutputOrder : IComparer<QueryColumnResultMetadata>
	{
		/// <summary>
		/// Compares the specified a.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns>Compare result</returns>
		public int Compare(QueryColumnResultMetadata a, QueryColumnResultMetadata b)
		{
			// Orders columns by ascending output order; equal orders compare as 0, and List.Sort
			// does not keep their original order.
			if (a.OutputOrder > b.OutputOrder)
			{
				return 1;
			}

			if (a.OutputOrder < b.OutputOrder)
			{
				return -1;
			}

			return 0;
		}
	}
}

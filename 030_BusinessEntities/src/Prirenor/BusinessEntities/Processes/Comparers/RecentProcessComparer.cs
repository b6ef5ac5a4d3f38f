/*
 * Orders UserStatisticsCreatedCase items with higher Weight first, ties broken by lower IdWFClass
 * first; for example, weights 5 and 3 give -1, placing the 5 earlier.
 */
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Processes.Comparers
{
	public class RecentProcessComparer : IComparer<UserStatisticsCreatedCase>
	{
		#region IComparer<UserStatisticsCreatedCase> Members

		public int Compare(UserStatisticsCreatedCase x, UserStatisticsCreatedCase y)
		{
			// Inverted logic

			if (x.Weight < y.Weight)
			{
				return 1;
			}
			if (x.Weight > y.Weight)
			{
				return -1;
			}

			if (x.IdWFClass > y.IdWFClass)
			{
				return 1;
			}
			if (x.IdWFClass < y.IdWFClass)
			{
				return -1;
			}

			return 0;
		}

		#endregion
	}
}

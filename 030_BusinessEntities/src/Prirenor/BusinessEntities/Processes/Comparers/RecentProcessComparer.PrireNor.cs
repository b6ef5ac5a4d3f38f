/*
 * Sorts created-case statistics by Weight from high to low, then by IdWFClass from low to high;
 * for example, weights 5 and 3 put the 5 first.
 */
using System.Collections.Generic;
using UserStatisticsCreatedCase = Prirenor.BusinessEntities.Processes.UserStatisticsCreatedCase;

namespace PrireNor.BusinessEntities.Processes.Comparers {
	public class RecentProcessComparer : IComparer<UserStatisticsCreatedCase> {
		#region IComparer<UserStatisticsCreatedCase> Members
		public int Compare (UserStatisticsCreatedCase x, UserStatisticsCreatedCase y)
		{
			// Returning 1 when x weighs less places x after y, which reverses the natural order.
			if (x.Weight < y.Weight)
				return 1;
			if (x.Weight > y.Weight)
				return -1;
			if (x.IdWFClass > y.IdWFClass)
				return 1;
			if (x.IdWFClass < y.IdWFClass)
				return -1;
			return 0;
		}
		#endregion
	}
}

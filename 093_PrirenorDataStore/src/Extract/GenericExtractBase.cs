/*
 * Gives subclasses fields for a full and an incremental extract query.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	public abstract class GenericExtractBase : ExtractBase
	{		
		protected string FullExtractQuery;
		protected string IncrementalExtractQuery;
	}
}

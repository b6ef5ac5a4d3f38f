using Prirenor.DA;
using Prirenor.DataStore.Extract;

namespace Prirenor.DataStore.ExtendData
{
	/// <summary>
	/// An extractor made of script text: the full and incremental queries are set by the caller
	/// and run against the target.
	/// </summary>
	internal class GenericTableScript : GenericExtractBase, IGenericExtractData
	{
		public void SetFullExtractQuery(string query)
		{
			FullExtractQuery = query;
		}

		public void SetIncrementalQuery(string query)
		{
			IncrementalExtractQuery = query;
		}

		public string GetFullExtractQuery()
		{
			return FullExtractQuery;
		}

		public string GetIncrementalQuery()
		{
			return IncrementalExtractQuery;
		}

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			ExecuteSingleQuery(target, FullExtractQuery);
		}

		public void PostProcess(CConfiguration target)
		{
		}
	}
}

/*
 * Extractor whose ExtractData and PostProcess both do nothing, so running it changes no data.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	internal class EnableTriggers : ExtractBase,
		IExtractData
	{
		public void ExtractData(CConfiguration source, CConfiguration target)
		{

		}

		public void PostProcess(CConfiguration target)
		{

		}
	}
}

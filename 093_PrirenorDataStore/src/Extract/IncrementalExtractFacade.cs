/*
 * Runs the incremental extract: a fixed list of dimension and fact extractors, each extracted and
 * post-processed before the next starts, followed by extend-data steps driven by an XML schema
 * file. The list is built once per instance, on first use. An exception from any step stops all
 * the steps after it.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	internal class IncrementalExtractFacade : IExtractFacade
	{
		/// <summary>
		/// A fixed file path; the extend step reads its schema from here on every run.
		/// </summary>
		private const string ExtendSchemaPath = "C:/DataStore/Extend/Tables.xml";

		private List<IExtractData> _extractors;

		private IEnumerable<IExtractData> Extractors
		{
			get
			{
				if (_extractors == null)
				{
					_extractors = new List<IExtractData>();
					_extractors.Add(new Incremental.Dimension.User());
					_extractors.Add(new Incremental.Dimension.Process());
					_extractors.Add(new Incremental.Dimension.Task());
					_extractors.Add(new Incremental.Dimension.ClosedCases());
					_extractors.Add(new Incremental.Facts.ClosedCases());
					_extractors.Add(new Incremental.Facts.ActivityClosedCases());
					_extractors.Add(new Incremental.Facts.ActivityOpenCasesChanged());
					_extractors.Add(new Incremental.Dimension.ClosedCasesNew());
					_extractors.Add(new Incremental.Facts.ClosedCasesNew());
					_extractors.Add(new Incremental.Facts.ActivityClosedCasesNew());
					_extractors.Add(new Incremental.Dimension.OpenCasesNew());
					_extractors.Add(new Incremental.Facts.OpenCasesNew());
					_extractors.Add(new Incremental.Facts.ActivityOpenCasesNew());
					_extractors.Add(new RemoveCaseWIData());
				}
				return _extractors;
			}
		}

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			foreach (IExtractData extractor in Extractors)
			{
				extractor.ExtractData(source, target);
				extractor.PostProcess(target);
			}

			// Extend data runs after all the extractors: it loads the schema file, creates that
			// schema on the target and relates it to the data store.
			ExtendData.IExtendData extendData = new ExtendData.ExtendData();
			extendData.LoadSchema(ExtendSchemaPath);
			extendData.CreateSchema(target);
			extendData.CreateRelationWithDataStore(target);
		}

		public void ExtractData()
		{
			ExtractData(CConfiguration.DefaultConfiguration, CConfiguration.DefaultConfiguration);
		}
	}
}

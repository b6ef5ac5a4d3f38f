using System.Collections.Generic;
using System.IO;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Interop.DocumentRecognition;
using Prirenor.UtilCommon.Licenses;
using System.Linq;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class DocumentRecognitionEngine : IDocumentRecognitionEngine
	{
		private readonly IMetadataManager _metadataManager;
		private readonly IBcrEngine _bcrEngine;
		private readonly IPcrEngine _pcrEngine;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="metadataManager">Metadata manager</param>
		/// <param name="bcrEngine">Barcode recognition engine</param>
		/// <param name="pcrEngine">Pdf417 recognition engine</param>
		public DocumentRecognitionEngine(IMetadataManager metadataManager, IBcrEngine bcrEngine, IPcrEngine pcrEngine)
		{
			_metadataManager = metadataManager;
			_bcrEngine = bcrEngine;
			_pcrEngine = pcrEngine;

			// The license component is set up once, when this singleton is created, before any
			// recognition runs.
			LicenseManager.Instance.LicenseDocumentGeneratorComponent();
		}

		#region Bussiness region public methods

		/// <summary>
		/// Executes the specified document template
		/// </summary>
		/// <param name="recognitionTemplate">The document template.</param>
		/// <param name="documentImage">The document image.</param>
		/// <returns>Recognized data</returns>
		public List<RecognitionResult> Execute(RecognitionTemplate recognitionTemplate, Stream documentImage)
		{
			var resultRecognition = new List<RecognitionResult>();
			// Blocks are grouped by TypeOfData, so results come back grouped by type and not in
			// template order.
			var blocksGrouped = recognitionTemplate.RecognitionBlocks
				.GroupBy(blockg => blockg.TypeOfData);

			foreach (var group in blocksGrouped)
			{
				switch (group.Key)
				{
					// The same documentImage stream is passed to every group, so each engine reads
					// the one stream again.
					case "BCR":
						resultRecognition.AddRange(_bcrEngine.Process(group.ToList(), documentImage));
						break;
					case "PCR":
						resultRecognition.AddRange(_pcrEngine.Process(group.ToList(), documentImage));
						break;
					// Any unknown or null type is treated as a barcode block.
					default:
						resultRecognition.AddRange(_bcrEngine.Process(group.ToList(), documentImage));
						break;

				}
			}

			return resultRecognition;
		}
		/// <summary>
		/// Processes the specified recognition block.
		/// </summary>
		/// <param name="recognitionBlock">The recognition block.</param>
		/// <param name="image">The image.</param>
		/// <returns>
		/// Recognized data
		/// </returns>
		public RecognitionResult Process(RecognitionBlock recognitionBlock, Stream image)
		{
			var result = new RecognitionResult();

			// Only "BCR" is handled; any other type returns an empty result with a null Key and
			// Value.
			switch (recognitionBlock.TypeOfData)
			{
				case "BCR":
					result = _bcrEngine.Process(recognitionBlock, image);
					break;
			}

			return result;
		}

		/// <summary>
		/// Searches the fields corresponding to the target recognition block.
		/// </summary>
		/// <param name="recognitionBlock">The recognition block.</param>
		/// <param name="image">The image.</param>
		/// <param name="valueExpected">The value expected.</param>
		/// <returns>Recognition pixel map</returns>
		public RecognitionConfiguration SearchRecognitionConfiguration(RecognitionBlock recognitionBlock,
			Stream image, string valueExpected)
		{
			var result = new RecognitionConfiguration();

			// Non-"BCR" types return a configuration with no block set.
			switch (recognitionBlock.TypeOfData)
			{
				case "BCR":
					result = _bcrEngine.SearchRecognitionConfiguration(recognitionBlock, image, valueExpected);
					break;
			}

			return result;
		}
		#endregion
	}
}

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interop.DocumentRecognition;
using Aspose.BarCode.BarCodeRecognition;
using Prirenor.UtilCommon.Licenses;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
	/// <summary>
	/// Barcode Document Recognition Engine
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class BcrEngine : IBcrEngine
	{
		#region Public methods

		/// <summary>
		/// Processes the specified document template
		/// </summary>
		/// <param name="recognitionTemplate">The document template.</param>
		/// <param name="image">The image.</param>
		/// <returns>Recognized data</returns>
	    public IList<RecognitionResult> Process(List<RecognitionBlock> recognitionTemplate, Stream image)
		{
			var result = new List<RecognitionResult>();
			foreach (var recognitionBlock in recognitionTemplate)
			{
				// Each block yields exactly one result; Value stays empty when no barcode is
				// found.
				var singleResult = new RecognitionResult { Key = recognitionBlock.Name, Value = string.Empty };

			    // Every block is cut from the same source stream, so the image is decoded once per
			    // block.
			    using (Stream blockImage = GetBlock(image, recognitionBlock))
				{
					// With no configured type the reader is built without a decode type; otherwise
					// the block's type is mapped by name.
					BarCodeReader reader = recognitionBlock.BarCodeType != null ?
						new BarCodeReader(blockImage, GetBarCodeType(recognitionBlock)) :
						new BarCodeReader(blockImage);

					// When several codes are found, only the text of the last one read is kept.
					while (reader.Read())
					{
						singleResult.Value = reader.GetCodeText();
					}

					reader.Close();
					result.Add(singleResult);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Gets the bar code type.
		/// </summary>
		/// <param name="recognitionResult">The recognition result.</param>
		/// <returns>Bar code type</returns>
		private SingleDecodeType GetBarCodeType(RecognitionBlock recognitionResult)
		{
			SingleDecodeType barCode;

		    // The parse result is ignored; on a name that does not match, barCode keeps whatever
		    // value TryParse leaves.
		    DecodeType.TryParse(recognitionResult.BarCodeType.Value.ToString(), out barCode);
			
			return barCode;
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
			var result = new RecognitionResult()
			{
				Key = recognitionBlock.Name,
				Value = string.Empty
			};

			
			// The caller's stream is disposed here, so it cannot be reused after this call.
			using (var  blockImage = image)
			{
				var reader = new BarCodeReader(blockImage);
				{
					while (reader.Read())
					{
						result.Value = reader.GetCodeText();
					}

					reader.Close();
				}

				
			}

			return result;
		}

		/// <summary>
		/// Searches the fields corresponding to the target recognition block.
		/// </summary>
		/// <param name="recognitionBlock">The recognition block.</param>
		/// <param name="image">The image.</param>
		/// <param name="valueExpected">The value expected.</param>
		/// <returns>
		/// Recognition pixel map
		/// </returns>
		public RecognitionConfiguration SearchRecognitionConfiguration(RecognitionBlock recognitionBlock, Stream image, string valueExpected)
		{
			var configuration = new RecognitionConfiguration { RecognitionBlock = recognitionBlock };

			return configuration;
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Gets the block.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="recognitionBlock">The recognition block.</param>
		/// <returns>Image</returns>
		private Stream GetBlock(Stream image, RecognitionBlock recognitionBlock)
		{
			// Every block reads the same stream, so it is read again from its start.
			if (image.CanSeek) image.Position = 0;
			Bitmap bitImage = new Bitmap(image);
			Rectangle areaToSlice = new Rectangle(recognitionBlock.X, recognitionBlock.Y, recognitionBlock.Width, recognitionBlock.Height);
			PixelFormat format = bitImage.PixelFormat;

			Bitmap cropedImage = bitImage.Clone(areaToSlice, format);
			var ms = new MemoryStream();
			// Re-encoded as JPEG before barcode reading; the stream is returned at its start
			// position.
			cropedImage.Save(ms, ImageFormat.Jpeg);
			cropedImage.Dispose();
			bitImage.Dispose();
			ms.Position = 0;
			return ms;

		}
        
		#endregion

	}
}

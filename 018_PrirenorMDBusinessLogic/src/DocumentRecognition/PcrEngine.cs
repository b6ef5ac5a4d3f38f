using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interop.DocumentRecognition;
using Prirenor.UtilCommon.Licenses;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class PcrEngine : IPcrEngine
	{
		#region Public methods

		/// <summary>
		/// Processes the specified document template
		/// </summary>
		/// <param name="recognitionBlocks">PCR recognition blocks.</param>
		/// <param name="image">The image.</param>
		/// <returns>Recognized data</returns>
		public IList<RecognitionResult> Process(List<RecognitionBlock> recognitionBlocks, Stream image)
		{
			var result = new List<RecognitionResult>();
			// The caller hands the same stream to every engine, so it is read from its start.
			if (image.CanSeek) image.Position = 0;
			var imageBytes = ReadFully(image);
			foreach (var recognitionBlock in recognitionBlocks)
			{
			    // PCR blocks are not decoded; the result's Value is the cropped region as a base64
			    // JPEG string.
			    string blockImage = GetBlock(new MemoryStream(imageBytes), recognitionBlock);
				var pdfResult = new RecognitionResult { Key = recognitionBlock.Name, Value = blockImage };
				result.Add(pdfResult);
			}

			return result;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Gets the specified block.
		/// </summary>
		/// <param name="image">The stream image.</param>
		/// <param name="recognitionBlock">The recognition block.</param>
        private string GetBlock(Stream image, RecognitionBlock recognitionBlock)
        {
            using (var bitImage = new Bitmap(image))
            {
                // The rectangle must lie inside the image, or Clone throws and the whole batch fails.
                var areaToSlice = new Rectangle(recognitionBlock.X, recognitionBlock.Y, recognitionBlock.Width, recognitionBlock.Height);
                var format = bitImage.PixelFormat;
                using (var cropedImage = bitImage.Clone(areaToSlice, format))
                using (var ms = new MemoryStream())
                {
                    cropedImage.Save(ms, ImageFormat.Jpeg);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Reads the fully.
        /// </summary>
        /// <param name="input">The input.</param>
        public static byte[] ReadFully(Stream input)
        {
            // Copied in 16 KB chunks until Read returns 0; reading starts at the stream's current
            // position.
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

		#endregion
	}
}

/*
 * Builds resized images from image byte buffers. The static factory turns a list of buffers or a
 * single buffer into images and creates the expression. eval then resizes each image and encodes
 * it back into a buffer, returning one buffer, a list of buffers, or null when there are no
 * images. Any failure while sizing or encoding an image yields a placeholder of the requested size
 * instead of an error.
 */
using System;
using PrireNor.EntityManager;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.Commons.Thumbnail;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for ThumbnailExpression.
	/// </summary>
	public class ThumbnailExpression :AbstractXPathExpression
	{
		private List<Image> _images;
		private int _width;
		private int _height;
		private bool _square;

        private ThumbnailExpression(IEnumerable<Image> images, int width, int height, bool square)
		{
			_images = new List<Image>(images);
			_width = width;
			_height = height;
			_square = square;
		}

		/// <summary>
		/// Returns thumbnail item or collection of thumbnails
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
			ArrayList result = new ArrayList();
			foreach (Image image in _images)
			{
				// The requested sizes are copied before the try block so the catch can still size
				// the placeholder when the image dimensions cannot be read.
				int width = _width;
				int height = _height;
				try
				{
					// A requested dimension of 1 means keep the source dimension. Asking for 1 by
					// 100 on a 400 by 300 image gives 400 by 100, which differs from the source
					// and is therefore resized.
					width = _width == 1?image.Width:_width;
					height = _height == 1?image.Height:_height;

					// When both final dimensions equal the source, the source is encoded unchanged
					// and no thumbnail is created.
					if (height == image.Height && width == image.Width)
						result.Add(Thumbnail.SaveImageInBuffer(image));
					else
					{
						Image thumbnail = _square? Thumbnail.CreateThumbnailImageSquare(image, width, height) : Thumbnail.CreateThumbnailImage(image, width, height);
						result.Add(Thumbnail.SaveImageInBuffer(thumbnail));
					}
				}
				catch (Exception)
				{
					result.Add(Thumbnail.SaveImageInBuffer(CreateEmptyImage(width, height)));
				}
			}

			// One image yields a bare buffer, not a one-item list, so callers get different result
			// types depending on the count.
			if (result.Count > 1)
				return result;
			if (result.Count == 1)
				return result[0];
			return null;
		}

		/// <summary>
		/// Show a image not found 
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		private static Image CreateEmptyImage(int width, int height)
		{
			Bitmap emptyImage = Vision.Resources.EntityManager.Nodes.AttributeAttachment;
			Bitmap bitmap = new Bitmap(width,height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.FillRectangle(new SolidBrush(Color.White),0, 0,width, height);
				// The icon is centered on a white fill: a 100-pixel-wide placeholder with a
				// 32-pixel icon draws it at x 34.
				g.DrawImage(emptyImage, new Point((width - emptyImage.Width) / 2, (height - emptyImage.Height) / 2));
			}
			return bitmap;
		}

		/// <summary>
		/// A list holding anything other than a byte array makes the factory return null rather
		/// than an expression. A value that is neither a list nor a byte array gives an expression
		/// with no images, and its eval returns null.
		/// </summary>
		public static AbstractXPathExpression CreateThumbnailExpression(object value, int width, int height, bool square)
		{
			ArrayList valueArray = value as ArrayList;
			if (valueArray != null)
			{
				var images = new List<Image>();
				foreach (object itemValue in valueArray)
				{
					byte[] imageBuffer = itemValue as byte[];
					if (imageBuffer == null)
						return null;

					Image sourceImage = Thumbnail.ConvertFromByteToImage(imageBuffer);
					images.Add(sourceImage);
				}

				return new ThumbnailExpression(images, width, height, square);
			}
			
            byte[] singleImageBuffer = value as byte[];
			if (singleImageBuffer != null)
			{
				Image sourceImage = Thumbnail.ConvertFromByteToImage(singleImageBuffer);
				return new ThumbnailExpression(new [] { sourceImage }, width, height, square);
			}
			return new ThumbnailExpression(new Image[]{}, width, height, square);
		}
	}
}

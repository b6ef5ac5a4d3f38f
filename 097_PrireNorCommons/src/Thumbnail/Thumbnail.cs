using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PrireNor.Commons.Thumbnail
{
    /// <summary>
    /// Image buffers and thumbnails for the thumbnail xpath function (035's ThumbnailExpression).
    /// </summary>
    public static class Thumbnail
    {
        /// <summary>An image read from its stored bytes.</summary>
        public static Image ConvertFromByteToImage(byte[] buffer)
        {
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                return new Bitmap(Image.FromStream(stream));
            }
        }

        /// <summary>The image encoded as PNG.</summary>
        public static byte[] SaveImageInBuffer(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>The image scaled to fit within width x height, keeping its proportions.</summary>
        public static Image CreateThumbnailImage(Image image, int width, int height)
        {
            double scale = System.Math.Min((double)width / image.Width, (double)height / image.Height);
            return Draw(image, new Rectangle(0, 0, image.Width, image.Height),
                System.Math.Max(1, (int)(image.Width * scale)), System.Math.Max(1, (int)(image.Height * scale)));
        }

        /// <summary>The centre of the image, cut to the width:height proportion, scaled to width x height.</summary>
        public static Image CreateThumbnailImageSquare(Image image, int width, int height)
        {
            double scale = System.Math.Max((double)width / image.Width, (double)height / image.Height);
            int sourceWidth = (int)(width / scale);
            int sourceHeight = (int)(height / scale);
            Rectangle source = new Rectangle((image.Width - sourceWidth) / 2, (image.Height - sourceHeight) / 2, sourceWidth, sourceHeight);
            return Draw(image, source, width, height);
        }

        private static Image Draw(Image image, Rectangle source, int width, int height)
        {
            Bitmap thumbnail = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(thumbnail))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, new Rectangle(0, 0, width, height), source, GraphicsUnit.Pixel);
            }
            return thumbnail;
        }
    }
}

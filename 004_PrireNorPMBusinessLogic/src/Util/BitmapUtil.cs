using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Bitmap helpers of the image artifacts and the documentation.
    /// </summary>
    public static class BitmapUtil
    {
        /// <summary>
        /// Loads the picture of an image artifact. The file is read into memory so that it is not kept
        /// locked while the bitmap lives.
        /// </summary>
        public static Bitmap LoadImageArtifactPicture(string imagePath)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(imagePath)))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// A copy of the image scaled to fit inside the given size, keeping its proportions. An image
        /// that already fits is copied at its own size.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap image, SizeF maxSize)
        {
            float scale = 1f;
            if (image.Width > maxSize.Width || image.Height > maxSize.Height)
            {
                scale = System.Math.Min(maxSize.Width / image.Width, maxSize.Height / image.Height);
            }

            int width = System.Math.Max(1, (int)(image.Width * scale));
            int height = System.Math.Max(1, (int)(image.Height * scale));
            Bitmap resized = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(resized))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return resized;
        }

        // Named by the modeler UI (007). The original opacity of the watermark is unknown; 0.5 is a plain choice.
        public static System.Drawing.Imaging.ImageAttributes GetWaterMarkImageAttributes()
        {
            var matrix = new System.Drawing.Imaging.ColorMatrix { Matrix33 = 0.5f };
            var attributes = new System.Drawing.Imaging.ImageAttributes();
            attributes.SetColorMatrix(matrix);
            return attributes;
        }

        // Named by the modeler UI (007): draws the rich text box contents into a bitmap.
        public static Bitmap RtbToBitmap(System.Windows.Forms.RichTextBox richTextBox, int width, int height)
        {
            var bitmap = new Bitmap(System.Math.Max(1, width), System.Math.Max(1, height));
            richTextBox.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }
    }
}

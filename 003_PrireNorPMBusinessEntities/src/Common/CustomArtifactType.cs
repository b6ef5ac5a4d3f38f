/*
 * Describes a custom artifact type by id, name and bitmap image, and makes it XML-serializable.
 * The Bitmap itself is excluded from XML, and SerializableImage stands in for it: it encodes the
 * image as PNG bytes on write and rebuilds a Bitmap on read. Copying, cloning and disposal all act
 * on the same three fields.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;

#endregion //Using Directives

namespace PrireNor.PM.BusinessEntities.Common
{
	[Serializable]
	public class CustomArtifactType : ICopiable, ICloneable, IDisposable
	{
		#region Constants

		public readonly static SizeF MaximumSize = new SizeF(128, 128);
		public readonly static SizeF MinimumSize = new SizeF(32, 32);

		public static readonly string ElementTypeName = "CustomArtifact";

		#endregion //Constants

		private Guid _id;
		private Bitmap _image;
		private string _name;

		public CustomArtifactType()
		{
		}
		public CustomArtifactType(CustomArtifactType prototype)
		{
			CopyFrom(prototype);
		}

		[XmlAttribute()]
		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[XmlIgnore()]
		public Bitmap Image
		{
			get { return _image; }
			set { _image = value; }
		}

		[XmlAttribute()]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[XmlElement("Image")]
		public byte[] SerializableImage
		{
			get
			{
				if (this.Image == null)
				{
					return null;
				}

				// Redrawing onto a fresh 32bpp premultiplied-ARGB bitmap of the same width and
				// height gives Save one pixel format, whatever format the source image has.
				Image newImage = new Bitmap(this.Image.Width, this.Image.Height, PixelFormat.Format32bppPArgb);
				using (Graphics g = Graphics.FromImage(newImage))
				{
					g.DrawImage(this.Image, 0, 0, this.Image.Width, this.Image.Height);
				}
				using (newImage)
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
				{
					newImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
					return stream.ToArray();
				}
			}
			set
			{
				if (value == null)
				{
					this.Image = null;
					return;
				}

				using (System.IO.MemoryStream ms = new System.IO.MemoryStream(value))
				{
					using (Bitmap loaded = new Bitmap(ms))
					{
						// The loaded bitmap is copied into a new one so the image no longer
						// depends on the memory stream. GDI+ needs that stream open for as long as
						// a stream-backed Bitmap lives.
						this.Image = new Bitmap(loaded);
					}
				}
			}
		}

		#region ICopiable Members

		public void CopyFrom(object obj)
		{
			// A null argument, or one of another type, leaves all fields unchanged.
			CustomArtifactType toCopy = obj as CustomArtifactType;
			if (toCopy != null)
			{
				_id = toCopy._id;
				_image = toCopy._image;
				_name = toCopy._name;
			}
		}

		#endregion //ICopiable Members

		#region ICloneable Members

		public object Clone()
		{
			return new CustomArtifactType(this);
		}

		#endregion //ICloneable Members

		#region IDisposable Members

		protected virtual void Dispose(bool disposing)
		{
			// Only an explicit Dispose call releases the bitmap, and the id is kept.
			if (disposing)
			{
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
				_name = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion //IDisposable Members
	}
}

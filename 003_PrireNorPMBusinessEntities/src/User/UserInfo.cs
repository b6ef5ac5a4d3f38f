using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.User
{
	/// <summary>
	/// Define structure for store user information
	/// </summary>
	[Serializable()]
	[XmlRoot(ElementName = "UserInfo")]
    public class UserInfo : IDisposable
    {
        private string _fullName, _name;

        /// <summary>
        /// Constructor class
        /// </summary>
        public UserInfo()
        {
			// Name gets the full machine and login identifier, while DisplayName gets the login
			// alone.
			Name = CurrentUserName;
			DisplayName = Environment.UserName;
        }

        /// <summary>
        /// Gets or sets user identifier
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
			get { return _name; }
			// Stored lowercased so identifiers compare the same whatever case they were given in.
			// Null or empty is kept as is.
			set
			{
				if (!string.IsNullOrEmpty(value))
					_name = value.ToLower();
				else
					_name = value;
			}
        }

        /// <summary>
        /// Gets or sets user display name
        /// </summary>
        [XmlElement(ElementName = "DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets user FullName
        /// </summary>
        [JsonIgnore]
        [XmlElement(ElementName = "Name")]
        public string FullName
        {
			// Falls back from full name to display name to Name, so XML output always writes the
			// first non-empty one. On reading, that value is stored as the full name.
			get
			{
				if (!string.IsNullOrEmpty(this._fullName))
					return this._fullName;
				else
				{
					if (!string.IsNullOrEmpty(this.DisplayName))
						return this.DisplayName;
					else
						return this.Name;
				}
			}
			set { this._fullName = value; }
        }

        /// <summary>
        /// Gets or sets user picture
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Bitmap Picture { get; set; }

        [XmlIgnore]
        public string PicturePath { get; set; }

        /// <summary>
        /// Gets or sets serialized user picture
        /// </summary>
        [JsonIgnore]
        [XmlElement("Picture")]
        public byte[] SerializablePicture
        {
            // Each read re-encodes the picture and returns a new array.
            get
            {
                if (this.Picture == null)
                {
                    return null;
                }

                // Copy the picture into a 32 Bpp bitmap so that the output has a uniform pixel format.
                using (Bitmap bitmap = new Bitmap(this.Picture.Width, this.Picture.Height,
                    PixelFormat.Format32bppPArgb))
                {
                    // Draw the picture inside the bitmap.
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.DrawImage(this.Picture, 0, 0, this.Picture.Width, this.Picture.Height);
                    }

                    // Serialize to PNG.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Save(stream, ImageFormat.Png);
                        return stream.ToArray();
                    }
                }
            }

            set
            {
                // A null value means no picture, the reverse of the getter returning null for a
                // missing picture.
                if (value == null)
                {
                    this.Picture = null;
                    return;
                }

                using (MemoryStream stream = new MemoryStream(value))
                using (Bitmap loaded = new Bitmap(stream))
                {
                    this.Picture = new Bitmap(loaded);
                }
            }
        }

        /// <summary>
        /// Gets Current User name
        /// </summary>
        public static string CurrentUserName
        {
            get
            {
                // For local accounts the domain equals the machine name, so it is left out.
                // Machine "PC1", domain "CORP", user "Bob" gives "pc1_corp_bob"; on a local
                // account it gives "pc1_bob".
                if (string.IsNullOrEmpty(Environment.UserDomainName) || string.Compare(Environment.MachineName, Environment.UserDomainName, true) == 0)
                {
                    return string.Format("{0}_{1}", Environment.MachineName, Environment.UserName).ToLower();
                }
                else
                {
                    return string.Format("{0}_{1}_{2}", Environment.MachineName, Environment.UserDomainName, Environment.UserName).ToLower();
                }
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The picture is disposed here, so this instance owns any bitmap assigned to Picture.
            if (disposing)
            {
                this._fullName = null;
                this._name = null;
                this.DisplayName = null;
                this.PicturePath = null;
                if (this.Picture != null)
                {
                    this.Picture.Dispose();
                    this.Picture = null;
                }
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	[XmlRoot("messageDictionary")]
	public class MessagesDictionary : Dictionary<string, string>, IXmlSerializable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MessagesDictionary"/> class.
		/// </summary>
		public MessagesDictionary(): base()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="MessagesDictionary"/> class.
		/// </summary>
		protected MessagesDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region IXmlSerializable Members
		
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public System.Xml.Schema.XmlSchema GetSchema() {return null;}
		
		/// <summary>
		/// 
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(string));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(string));

			// Read before advancing, because after Read the reader no longer points at the empty
			// element; on empty there is nothing more to consume.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;
		
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement();

				// The key is taken after reading content, so LocalName is that of the end tag,
				// which matches the child element name.
				string value =  (reader.ReadContentAsString());
				string key = reader.LocalName;

				// Add throws on a repeated element name, so each language key may appear once.
				this.Add(key, value);
		
				reader.ReadEndElement();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// 
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(string));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(string));
            foreach (string k in this.Keys)
            {
                writer.WriteStartElement(k);
                var value = this[k];
                // Keys become element names, so each must be a valid XML name; a null value throws
                // here.
                writer.WriteString(value.ToString());
                writer.WriteEndElement();
            }
        }

		/// <summary>
		/// Gets the messages for the cultureInfo
		/// </summary>
		/// <param name="cultureInfo">culture info</param>
		/// <returns>Message for the specific culture</returns>
		public string GetMessage(CultureInfo cultureInfo)
		{
			// Lookup order is default, then language only, then full culture name; the most
			// specific match wins. With keys default and es and culture es-MX, the es text is
			// returned. With none present the result is an empty string.
			string message = "";

			if (this.ContainsKey("default"))
			{
				message = this["default"];
			}
			//Only language (y for example)
			string twoLetterISOLanguageName = cultureInfo.TwoLetterISOLanguageName;

			if (this.ContainsKey(twoLetterISOLanguageName))
			{
				message = this[twoLetterISOLanguageName];
			}			
			//Language - region (x-y for example)
			string cultureName = cultureInfo.Name;
			if (this.ContainsKey(cultureName))
			{
				message = this[cultureName];
			}
			return message;
        }
        #endregion
    }
}

using System;
using System.IO;
using System.Text;
using System.Xml;

namespace PrireNor.Render.JQuery.View
{
	public class XMLRenderContext : RenderContext
	{
		#region Attributes
		private MemoryStream _stream;
		private XmlTextWriter _xmlWriter;

		private RenderAdditionalInfoDelegate _renderAdditionalInfo;
		#endregion
		#region Constructors
		public XMLRenderContext() : base()
		{
			_stream = new MemoryStream();
			// XmlTextWriter with Encoding.UTF8 first writes the 3-byte UTF-8 preamble, which
			// GetBuffer later skips.
			_stream.Position = 0;
			_xmlWriter = new XmlTextWriter(_stream, Encoding.UTF8);
		}

		#endregion
		#region Properties
		public RenderAdditionalInfoDelegate RenderAdditionalInfo
		{
			get { return _renderAdditionalInfo; }
			set { _renderAdditionalInfo = value; }
		}
		#region Delegates
		public delegate void RenderAdditionalInfoDelegate(XMLRenderContext context, String currentNode);
		#endregion
		#region Methods
		public void WriteAttribute(string name, string val)
		{
			// Values are trimmed; null, empty or whitespace-only values write nothing, e.g. "  "
			// produces no attribute.
			if (val != null)
			{
				val = val.Trim();
				if (val.Length > 0)
				{
					_xmlWriter.WriteAttributeString(name, val);
				}
			}
		}

		public void WriteSingleElement(string name, string val)
		{
			if (val != null)
			{
				val = val.Trim();
				if (val.Length > 0)
				{
					// StartElement and EndElement must stay balanced across callers or the buffer
					// is not well-formed.
					StartElement(name);
					_xmlWriter.WriteString(val);
					EndElement();
				}
			}
		}
		public void StartElement(String name)
		{
			_xmlWriter.WriteStartElement(name);
		}

		public void EndElement()
		{
			_xmlWriter.WriteEndElement();
		}

		public String GetBuffer()
		{
			// Flush first so everything written so far reaches the stream before it is copied.
			_xmlWriter.Flush();
			byte[] buffer = _stream.ToArray();
			// We should remove the first three bytes that are A some type of code for UTF8 
			return Encoding.UTF8.GetString(buffer, 3, buffer.Length - 3);
		}

		public void WriteCDATA(String content)
		{
			string converted = ConvertStringFormatXML(content);
			_xmlWriter.WriteCData(converted);
		}

		//Overload for AutocompletesFix // Added the parameter IsHidden
		public void WriteCDATA(String content, bool IsHidden)
		{
			// Text that already holds "&lt;" and "&gt;" is written as is, so "&lt;" does not
			// become "&amp;lt;".
			if (IsHidden && content.Contains("&lt;") && content.Contains("&gt;"))
			{
				_xmlWriter.WriteCData(content);
			}
			else
			{
				string converted = ConvertStringFormatXML(content);
				_xmlWriter.WriteCData(converted);

			}
		}


        public override void WriteResponse(string respone)
		{
		    // WriteString escapes markup, so "<b>" is emitted as "&lt;b&gt;".
		    _xmlWriter.WriteString(respone);
		}

        /// <summary>
        /// Round-trips the content through an element to get its XML-escaped form, e.g. "a&lt;b"
        /// returns "a&amp;lt;b", which is then placed inside CDATA.
        /// </summary>
        private string ConvertStringFormatXML(String content)
        {

            //Write the XML into a string.
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("Result");
            xmlWriter.WriteElementString("Value", content);
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            string xmlString = stringWriter.ToString();
            xmlWriter.Close();
            stringWriter.Close();

            //Load the XML.
            XmlDocument xmlDoc = new XmlDocument();
            StringReader reader = new StringReader(xmlString);
            xmlDoc.Load(reader);


            //return selected Item formated correctly
            return xmlDoc.SelectSingleNode("Result/Value").InnerXml;


        }
		#endregion
		#endregion
	}
}

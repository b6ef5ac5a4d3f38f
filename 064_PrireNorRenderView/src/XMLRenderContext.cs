using System;
using System.Text;
using System.IO;
using System.Xml;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Render context that writes XML into an in-memory UTF-8 buffer. Elements must be opened and
    /// closed in matching pairs through StartElement and EndElement.
    /// </summary>
    public class XMLRenderContext : RenderContext
    {
        #region Fields

        private MemoryStream _stream; 
        private XmlTextWriter _xmlWriter;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="XMLRenderContext"/> class.
        /// </summary>
        public XMLRenderContext()
        {
            this._stream = new MemoryStream();
            this._stream.Position = 0;
            // Encoding.UTF8 carries a byte-order mark, which the writer puts at the start of the
            // stream and GetBuffer skips.
            this._xmlWriter = new XmlTextWriter(this._stream, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="val">The val.</param>
        public void WriteAttribute(string name, string val)
        {
            // Null, empty and whitespace-only values write no attribute at all, so readers must
            // treat a missing attribute as unset. Values are trimmed, e.g. "  a b " becomes "a b".
            if (val != null)
            {
                val = val.Trim();
                if (val.Length > 0)
                {
                    this._xmlWriter.WriteAttributeString(name, val);
                }
            }
        }

        /// <summary>
        /// Writes the single element.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="val">The val.</param>
        public void WriteSingleElement(string name, string val)
        {
            // Same rule as WriteAttribute: a blank value omits the whole element rather than
            // writing an empty one.
            if (val != null)
            {
                val = val.Trim();
                if (val.Length > 0)
                {
                    this.StartElement(name);
                    this._xmlWriter.WriteString(val);
                    this.EndElement();
                }
            }
        }

        /// <summary>
        /// Starts the element.
        /// </summary>
        /// <param name="name">The name.</param>
        public void StartElement(string name)
        {
            this._xmlWriter.WriteStartElement(name);
        }

        /// <summary>
        /// Ends the element.
        /// </summary>
        public void EndElement()
        {
            this._xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the buffer.
        /// </summary>
        /// <returns></returns>
        public string GetBuffer()
        {
            // Flush first so buffered writer output reaches the stream before it is copied.
            this._xmlWriter.Flush();
            // ToArray copies the stream without draining it, so repeated calls each return
            // everything written so far.
            byte[] streamObject = this._stream.ToArray();

            int position = 3;

            // Subtracting 3 from the length to account for the BOM at the start.
            // Need to start from position three to set the offset from the beginning of the BOM.
            string xmlContents = Encoding.UTF8.GetString(streamObject, position, streamObject.Length - position);

            return xmlContents;
        }

        /// <summary>
        /// Writes the CDATA.
        /// </summary>
        /// <param name="content">The content.</param>
        public void WriteCDATA(String content)
        {
            // Content is written verbatim. The writer rejects text containing "]]>" with an
            // ArgumentException.
            this._xmlWriter.WriteCData(content);
        }

        #endregion
    }
}

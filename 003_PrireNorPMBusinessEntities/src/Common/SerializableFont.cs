/*
 * Wraps a System.Drawing Font so it can be XML-serialized as a string. The Font itself is ignored
 * by XmlSerializer, while the string property is emitted under the element name FontValue and is
 * converted to and from the Font through the Font TypeConverter. Implicit conversions let callers
 * use the wrapper and Font interchangeably. Conversion failures yield null instead of throwing.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Common
{
    public class SerializableFont : CloneableObject<SerializableFont>
    {
        public SerializableFont()
        {
            this.FontValue = null;
        }

        public SerializableFont(Font font)
        {
            FontValue = font;
        }

        /// <summary>
        /// Clones share the same Font instance rather than creating a new one.
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        [XmlIgnore()]
        public Font FontValue
        {
            get;
            set;
        }

        /// <summary>
        /// Not cloned because it has no storage of its own; its value is derived from FontValue.
        /// </summary>
        [Cloneable(CloneType.NoCopy)]
        [XmlElement("FontValue")]
        public String SerializeFontAttribute
        {
            get
            {
                return FontXmlConverter.ConvertToString(FontValue);
            }

            set
            {
                FontValue = FontXmlConverter.ConvertToFont(value);
            }
        }

        /// <summary>
        /// A null wrapper converts to a null Font instead of throwing.
        /// </summary>
        public static implicit operator Font(SerializableFont serializeableFont)
        {
            if (serializeableFont == null)
            {
                return null;
            }
            return serializeableFont.FontValue;
        }

        public static implicit operator SerializableFont(Font font)
        {
            // A null Font still produces a wrapper, one whose FontValue is null.
            return new SerializableFont(font);
        }
    }

    public static class FontXmlConverter
    {
        #region Methods

        public static String ConvertToString(Font font)
        {
            try
            {
                // A null font returns null, and any exception from the converter is swallowed and
                // also returns null.
                if (font != null)
                {
                    System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font));
                    return converter.ConvertToString(font);
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        public static Font ConvertToFont(String fontString)
        {
            // This if governs the whole try/catch. Null or empty text returns null, and text the
            // converter cannot parse is swallowed and also returns null.
            if (!String.IsNullOrEmpty(fontString))
            try
            {
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font));
                return (Font)converter.ConvertFromString(fontString);
                                                                 
            }
            catch
            {
                
            }

            return null;
        }

        #endregion
    }
}

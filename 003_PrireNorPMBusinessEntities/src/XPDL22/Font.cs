/*
 * Serializable holder of text formatting: alignment, font name, size, style flags and a colour
 * stored as an int, each written as a child element.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public partial class Font
    {
        public string Alignment;

        public string FontName;

        public int SizeFont;

        public bool Bold;

        public bool Italic;

        public bool Strikeout;

        public bool Underline;

        public int ColorFont;
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Contains formmatting information that determines how an object is represented in the model
    /// </summary>
    [Serializable]
    public class Formatting : ICopiable, ICloneable
    {
        /// <summary>
        /// Default look: centred 8 pt black text; Bold, Italic, Strikeout and Underline keep their
        /// false defaults.
        /// </summary>
        public Formatting()
        {
            this.Alignment = StringAlignment.Center;
            this.FontName = "Segoe UI";
            this.SizeFont = 8f;
            this.ColorFont = Color.Black;
        }

        /// <summary>
        /// Copy constructor. A null or non-Formatting prototype leaves every property at its type
        /// default, including an empty ColorFont and a null FontName, and does not apply the
        /// defaults set by the parameterless constructor.
        /// </summary>
        public Formatting(Formatting prototype)
        {
            this.CopyFrom(prototype);
        }

        /// <summary>
        /// The alignment of the string, on the horizontal, relative to the bounding rectangle
        /// </summary>
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// The font
        /// </summary>
        public string FontName { get; set; }

        /// <summary>
        /// The size of the font
        /// </summary>
        public float SizeFont { get; set; }

        /// <summary>
        /// True if the font should be displayed bold
        /// </summary>
        public bool Bold { get; set; }

        /// <summary>
        /// True if the font should be displayed italicized
        /// </summary>
        public bool Italic { get; set; }

        /// <summary>
        /// True if the font should be displayed with a line stroked through it
        /// </summary>
        public bool Strikeout { get; set; }

        /// <summary>
        /// True if the font should be displayed underlined
        /// </summary>
        public bool Underline { get; set; }

        /// <summary>
        /// The color of the font
        /// </summary>
        public Color ColorFont { get; set; }

        #region ICopiable

        /// <summary>
        /// Copies all eight formatting properties. Any input that is not a Formatting is ignored
        /// without error.
        /// </summary>
        public void CopyFrom(object obj)
        {
            Formatting temp = obj as Formatting;
            if (temp != null)
            {
                this.Alignment = temp.Alignment;
                this.Bold = temp.Bold;
                this.ColorFont = temp.ColorFont;
                this.FontName = temp.FontName;
                this.Italic = temp.Italic;
                this.SizeFont = temp.SizeFont;
                this.Strikeout = temp.Strikeout;
                this.Underline = temp.Underline;
            }
        }

        #endregion ICopiable

        #region ICloneable

        /// <summary>
        /// Every member is a value type or an immutable string, so this property-by-property copy
        /// is a full independent copy.
        /// </summary>
        public object Clone()
        {
            return new Formatting(this);
        }

        #endregion ICloneable
    }
}

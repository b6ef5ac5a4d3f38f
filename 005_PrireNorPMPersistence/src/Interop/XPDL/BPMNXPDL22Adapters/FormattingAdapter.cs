/*
 * Converts text formatting in both directions between the diagram model's Formatting and the XPDL
 * 2.2 Font element. Persist builds a Font from a Formatting unless the compliance flag given to
 * the constructor is set, in which case it writes nothing. Load copies a Font's values onto the
 * Formatting already held by a graphical properties object.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;
using Font = PrireNor.PM.BusinessEntities.XPDL22.Font;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class FormattingAdapter
    {
        private readonly XpdlCompliantFlag _xpdlCompliant;

        public FormattingAdapter(XpdlCompliantFlag xpdlCompliant)
        {
            _xpdlCompliant = xpdlCompliant;
        }

        public Font Persist(Formatting bpmnFormatting)
        {
            // When the flag converts to true the result is null, so no Font is emitted. Otherwise
            // alignment is stored as its enum name (e.g. "Center") and color as one packed ARGB
            // integer. Size goes through Convert.ToInt16, which throws OverflowException if the
            // value does not fit in 16 bits.
            return ((bool)_xpdlCompliant) ? null : new Font
                                                         {
                                                             Alignment = bpmnFormatting.Alignment.ToString(),
                                                             Bold = bpmnFormatting.Bold,
                                                             ColorFont = bpmnFormatting.ColorFont.ToArgb(),
                                                             FontName = bpmnFormatting.FontName,
                                                             Italic = bpmnFormatting.Italic,
                                                             SizeFont = Convert.ToInt16(bpmnFormatting.SizeFont),
                                                             Strikeout = bpmnFormatting.Strikeout,
                                                             Underline = bpmnFormatting.Underline
                                                         };
        }

        public void Load(GraphicalProperties graphicalProperties, Font formatting)
        {
            // Alignment is matched only against the three StringAlignment names that Persist
            // writes. Any other text, null included, matches none and leaves the existing
            // alignment unchanged. graphicalProperties.Formatting must already exist.
            if (formatting.Alignment == System.Drawing.StringAlignment.Center.ToString())
            {
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Center;
            }
            else if (formatting.Alignment == System.Drawing.StringAlignment.Far.ToString())
            {
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Far;
            }
            else if (formatting.Alignment == System.Drawing.StringAlignment.Near.ToString())
            {
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Near;
            }
            graphicalProperties.Formatting.Bold = formatting.Bold;
            // Rebuilds the color from the packed ARGB integer that Persist made with ToArgb, so
            // alpha comes back as well.
            graphicalProperties.Formatting.ColorFont = System.Drawing.Color.FromArgb(formatting.ColorFont);
            graphicalProperties.Formatting.FontName = formatting.FontName;
            graphicalProperties.Formatting.Italic = formatting.Italic;
            graphicalProperties.Formatting.SizeFont = formatting.SizeFont;
            graphicalProperties.Formatting.Strikeout = formatting.Strikeout;
            graphicalProperties.Formatting.Underline = formatting.Underline;
        }
    }
}

/*
 * Renders one form field as HTML table cells from the label, text and HTML buffers inherited from
 * CUserFieldResponse. Alignment and column span come from the SPropertyForm it is given.
 */
using System;
using System.Text;

using PrireNor.Defs;


namespace PrireNor.UI.Util
{
    public class CUserField : CUserFieldResponse
    {
        public CUserField()
        {
        }

        /// <summary>
        /// Codes 2 to 5 map to left, center, right and justify; any other code yields an empty
        /// string, so the cell gets no align attribute.
        /// </summary>
        protected string GetTdProp(byte iDisplayAlign)
        {
            string sProp = "";

            switch (iDisplayAlign)
            {
                case 2:
                    sProp += " align=\"left\""; break;
                case 3:
                    sProp += " align=\"center\""; break;
                case 4:
                    sProp += " align=\"right\""; break;
                case 5:
                    sProp += " align=\"justify\""; break;
            }
            return sProp;
        }

        public string GetHTMLData(SPropertyForm sPF)
        {
            // A missing or zero Colspan entry adds no attribute, while a value of "3" gives
            // colspan=3.
            int itmp = sPF.RenderEx.ContainsKey("Colspan") ? Convert.ToInt32(sPF.RenderEx["Colspan"]) : 0;
            string colspan = (itmp == 0 ? "" : "colspan=" + itmp);

            StringBuilder sb = new StringBuilder();
            if (m_sbHTML.Length == 0)
            {
                sb.AppendFormat("<td {0}>", GetTdProp(sPF.iLabelAlign));
                sb.Append(Label);
                sb.Append("</td>");

                sb.AppendFormat("<td {0} {1}>", GetTdProp(sPF.iValueAlign), colspan);
                sb.Append(Text);
                sb.Append("</td>");
            }
            else
            {    
                // A non-empty HTML buffer takes the place of both the Label and Text cells.
                // Without an explicit span, the single cell spans 2 columns to fill the label and
                // value positions.
                if (colspan == String.Empty)
                {
                    colspan = "colspan='2'";
                }

                sb.AppendFormat("<td {0} {1}>", GetTdProp(sPF.iValueAlign), colspan);
                sb.Append(HTML);
                sb.Append("</td>");
            }

            return sb.ToString();
        }
    
    }
}

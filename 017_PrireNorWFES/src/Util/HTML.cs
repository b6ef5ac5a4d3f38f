/*
 * Renders the rows of a fact's form data either as an HTML table or as space-padded plain-text
 * columns. CreateHTMLTable drives the whole pass: it draws a random table id, parses the style
 * parameter into three property hashtables and writes a CSS block whose class names carry that id.
 * It then loads the DataTable through the base class and writes the header row and the data rows
 * into one StringBuilder. In text mode the same writers pad each cell to its column's widest value
 * instead of emitting tags. The hashtables hold HTMLTableProperty structs keyed by style names
 * such as Bold or BgColor.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Net;
using System.Security.Cryptography;


namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Summary description for HTMLRenderTable.
    /// </summary>
    public class CHTMLRenderTable : CRenderTable
    {
        /// <summary>
        /// These names are the keys of the style hashtables and the names accepted in style
        /// strings; HeaderStyle, BodyStyle and TableStyle instead name the three quoted sections of
        /// the parameter string.
        /// </summary>
        protected const string sPropertyBackGroundColor = "BgColor";
        protected const string sPropertyForeColor = "ForeColor";
        protected const string sPropertyFontName = "FontName";
        protected const string sPropertyBold = "Bold";
        protected const string sPropertyItalic = "Italic";
        protected const string sPropertyFontSize = "FontSize";
        protected const string sPropertyCellAlign = "Align";
        protected const string sPropertyUseHeader = "UseHeader";
        protected const string sPropertyHeaderStyle = "HeaderStyle";
        protected const string sPropertyBodyStyle = "BodyStyle";
        protected const string sPropertyTableStyle = "TableStyle";
        protected const string sPropertyColumnWidth = "ColumnWidth";

        /// <summary>
        /// When this is false, output is plain text with no tags, no CSS and no HTML encoding, and
        /// columns are aligned with spaces; set it before calling CreateHTMLTable.
        /// </summary>
        bool m_bHTMLFormat = true;
        public bool HTMLFormat
        {
            get { return m_bHTMLFormat; }
            set { m_bHTMLFormat = value; }
        }

        private const string STYLE_BEGIN = "<style type=text/css><!--";
        private const string STYLE_END = "--></style>";
        private const string TABLE_BEGIN = "<table cellspacing=0 cellpadding=4 border=1>";
        private const string TABLE_CONTAINER = "<table cellspacing=0 cellpadding=4 border=0 width = '100%'>";
        private const string TABLE_END = "</table>";
        /// <summary>
        /// {0} receives m_idTable, so each row's class matches the per-table rule that GetStyles
        /// writes.
        /// </summary>
        private const string TH_BEGIN = "<tr class='THData{0}'>";
        private const string TRDATA_BEGIN = "<tr class='TDData{0}'>";
        private const string TR_BEGIN = "<tr>";
        private const string TR_END = "</tr>";
        private const string TD_BEGIN = "<td>";
        private const string TD_END = "</td>";
        /// <summary>
        /// Drawn anew on each CreateHTMLTable call and appended to the TDData and THData class
        /// names, so several tables on one page each get their own CSS rules.
        /// </summary>
        private ulong m_idTable = 0;

        private StringBuilder m_sbHTML;
        private DataTable m_dtData;
        private System.Collections.Hashtable m_htHeaderStyles;
        private System.Collections.Hashtable m_htBodyStyles;
        private System.Collections.Hashtable m_htTableStyle;
        /// <summary>
        /// Holds the widest text length per column; SetLengthArray fills it and FillSpaces reads
        /// it, in text mode only.
        /// </summary>
        private int[] m_iMaxLengths;

        /// <summary>
        /// Both constructors call this, so every instance starts with default header, body and
        /// table styles before SetStyles changes any of them.
        /// </summary>
        private void initialize()
        {
            this.m_sbHTML = new StringBuilder();
            m_htHeaderStyles = new Hashtable();
            m_htBodyStyles = new Hashtable();
            m_htTableStyle = new Hashtable();
            CreateDefaultStyles(m_htHeaderStyles);
            CreateDefaultStyles(m_htBodyStyles);
            CreateTableStyles(m_htTableStyle);
        }

        /// <summary>
        /// Both culture arguments are cast to CultureInfo, so a non-null argument of any other type
        /// throws InvalidCastException.
        /// </summary>
        public CHTMLRenderTable(PrireNor.EntityManager.CEntity oEntity, Object currentUICulture, Object cultureInfo,
            Boolean scopeEnabled, long idScope, String sEntityContext)
            : base(oEntity, (System.Globalization.CultureInfo)currentUICulture, 
                           (System.Globalization.CultureInfo)cultureInfo,
                           scopeEnabled, idScope, sEntityContext)
        {
            initialize();
        }

        public CHTMLRenderTable(PrireNor.EntityManager.CEntity oEnt)
            : base(oEnt, null, null, false, 0, null)
        {
            initialize();
        }

        /// <summary>
        /// Creates a HTML Table as a string based on the data from the fact passed as parameter
        /// </summary>
        /// <param name="sFactName">Name of the Fact</param>
        /// <returns></returns>
        public string CreateHTMLTable(string sFactName, string sForm, string sFormVersion, string sParams)
        {
			// Only the first 8 of the 32 random bytes are read into the 64-bit id.
			byte[] data = new byte[32];  
			RandomNumberGenerator.Create().GetBytes(data);            
			this.m_idTable = BitConverter.ToUInt64(data, 0);

            // The builder is replaced on each call, but the style hashtables are not reset, so
            // values from an earlier parameter string remain unless overridden.
            m_sbHTML = new StringBuilder();

            SetStyles(sParams);

            if (m_bHTMLFormat)
                m_sbHTML.Append(this.GetStyles());

            m_dtData = GetFormDataTable(sFactName, sForm, sFormVersion);
            // With no rows, HTML mode returns only the style block and text mode returns an empty
            // string.
            if (m_dtData.Rows.Count > 0)
            {
                if (m_bHTMLFormat)
                {
                    this.m_sbHTML.Append(TABLE_CONTAINER);
                    this.m_sbHTML.Append(TR_BEGIN);
                    // The table-level Align value, "left" by default, positions the inner bordered
                    // table inside a full-width container cell.
                    this.m_sbHTML.Append("<td align='" + ((HTMLTableProperty)this.m_htTableStyle[sPropertyCellAlign]).oValue.ToString() + "'>");
                    this.m_sbHTML.Append(TABLE_BEGIN);
                }

                WriteHeaders();
                WriteData();
                if (m_bHTMLFormat)
                {
                    this.m_sbHTML.Append(TABLE_END);
                    this.m_sbHTML.Append(TD_END);
                    this.m_sbHTML.Append(TR_END);
                    this.m_sbHTML.Append(TABLE_END);
                }
            }

            return this.m_sbHTML.ToString();
        }

        private void WriteData()
        {
            // The widths are recomputed here because WriteHeaders computes them only when headers
            // are on, and FillSpaces needs them in every case.
            if (!m_bHTMLFormat)
                SetLengthArray();

            foreach (DataRow oRow in m_dtData.Rows)
            {
                if (m_bHTMLFormat)
                    this.m_sbHTML.AppendFormat(TRDATA_BEGIN, m_idTable);

                for (int i = 0; i < m_dtData.Columns.Count; i++)
                {

                    if (m_bHTMLFormat)
                        this.m_sbHTML.Append(TD_BEGIN);

                    // Empty cells become "&nbsp;" in HTML so borders still draw; values are
                    // HTML-encoded only in HTML mode.
                    String sData = oRow[i].ToString() == String.Empty ? m_bHTMLFormat ? "&nbsp;" : " " :
                        (m_bHTMLFormat ? WebUtility.HtmlEncode(oRow[i].ToString()) : oRow[i].ToString());

                    // CRLF is replaced before a lone LF, so a Windows line break yields one <BR>
                    // and not a CR followed by <BR>; the verbatim strings also turn literal
                    // backslash-n text into <BR>. This replacement runs in text mode too.
                    sData = sData.Replace("\r\n", "<BR>").Replace(@"\r\n", "<BR>");
                    sData = sData.Replace("\n", "<BR>").Replace(@"\n", "<BR>");

                    this.m_sbHTML.Append(sData);
                    if (m_bHTMLFormat)
                    {
                        this.m_sbHTML.Append(TD_END);
                    }
                    else
                    {
                        // Padding uses the text after replacement, so a cell longer than its
                        // column width plus 10 gets no spaces at all.
                        FillSpaces(i, sData);
                    }
                }
                if (m_bHTMLFormat)
                {
                    this.m_sbHTML.Append(TR_END);
                }
                else
                {
                    this.m_sbHTML.Append("\n");
                }
            }
        }

        private void SetLengthArray()
        {
            // Each column starts at the length of its DisplayName extended property, which every
            // column must carry, and grows to the length of its longest cell; DBNull counts as
            // empty.
            this.m_iMaxLengths = new int[m_dtData.Columns.Count];
            for (int i = 0; i < m_dtData.Columns.Count; i++)
            {
                this.m_iMaxLengths[i] = m_dtData.Columns[i].ExtendedProperties["DisplayName"].ToString().Length;
                for (int j = 0; j < m_dtData.Rows.Count; j++)
                {
                    String sData = m_dtData.Rows[j][i] == DBNull.Value ? String.Empty : m_dtData.Rows[j][i].ToString();
                    this.m_iMaxLengths[i] = this.m_iMaxLengths[i] > sData.Length ? this.m_iMaxLengths[i] : sData.Length;

                }
            }

        }

        private void FillSpaces(int iColumnIndex, String sData)
        {
            int iMaxLength = this.m_iMaxLengths[iColumnIndex];
            // Pads to the column's widest value plus a 10-space gap; for a width of 12, "abc" gets
            // 12 - 3 + 10 = 19 spaces, so the next column starts 22 characters later.
            for (int i = 0; i < iMaxLength - sData.Length + 10; i++)
            {
                this.m_sbHTML.Append(" ");
            }

        }
        /// <summary>
        /// Write the headers of the table
        /// </summary>
        private void WriteHeaders()
        {
            // UseHeader defaults to false, so headers are written only when the TableStyle section
            // sets UseHeader:true.
            if (Convert.ToBoolean(((HTMLTableProperty)this.m_htTableStyle[sPropertyUseHeader]).oValue))
            {
                if (m_bHTMLFormat)
                    this.m_sbHTML.AppendFormat(TH_BEGIN, this.m_idTable);
                else
                    SetLengthArray();

                // i tracks the column position, so each header is padded to the same width as its
                // data column.
                Int32 i = 0;

                foreach (DataColumn oCol in this.m_dtData.Columns)
                {
                    String sPropertyValue = oCol.ExtendedProperties["DisplayName"].ToString();
                    if (m_bHTMLFormat)
                        this.m_sbHTML.Append(TD_BEGIN);
                    this.m_sbHTML.Append(m_bHTMLFormat ? WebUtility.HtmlEncode(sPropertyValue) : sPropertyValue);
                    if (m_bHTMLFormat)
                    {
                        this.m_sbHTML.Append(TD_END);
                    }
                    else
                    {
                        FillSpaces(i, sPropertyValue);
                    }
                    i++;
                }
                if (m_bHTMLFormat)
                {
                    this.m_sbHTML.Append(TR_END);
                }
                else
                {
                    this.m_sbHTML.Append("\n");
                }
            }
        }

        private String GetStyles()
        {
            StringBuilder sbStyles = new StringBuilder();

            sbStyles.Append(STYLE_BEGIN);

            // For id 42 this writes ".TDData42{...} .THData42{...}", with body properties in the
            // first rule and header properties in the second; the table-style hashtable is never
            // emitted as CSS.
            sbStyles.Append(".TDData" + m_idTable.ToString() + "{");
            sbStyles.Append(this.GetStyles(this.m_htBodyStyles));
            sbStyles.Append("} .THData" + m_idTable.ToString() + "{");
            sbStyles.Append(this.GetStyles(this.m_htHeaderStyles));
            sbStyles.Append("}");
            sbStyles.Append(STYLE_END);
         
            return sbStyles.ToString();
        }


        private String GetStyles(Hashtable htStyles)
        {

            StringBuilder sbStyles = new StringBuilder();
            // Pairs are joined as tag:value with ";" between them, in Hashtable enumeration order,
            // which is not fixed; a result looks like "color:black;font-size:9pt".
            System.Collections.IEnumerator oEnum = htStyles.Keys.GetEnumerator();
            while (oEnum.MoveNext())
            {
                HTMLTableProperty oAttribute = (HTMLTableProperty)htStyles[oEnum.Current];

                if (sbStyles.Length > 0)
                    sbStyles.Append(";");
                sbStyles.Append(oAttribute.sHTMLTag);
                sbStyles.Append(":");
                sbStyles.Append(oAttribute.oValue);
            }          
            return sbStyles.ToString();
        }

        private void UpdatePropertyValue(ref HTMLTableProperty oProperty, String sValue)
        {
            // The switch is on the CSS tag, not on the key. For Bold and Italic, "true" in any
            // letter case gives bold or italic and anything else gives normal. UseHeader, whose
            // tag is its own name, becomes a bool, and every other property stores the raw string.
            switch (oProperty.sHTMLTag)
            {
                case "font-weight":
                    if (String.Compare(sValue, "true", true) == 0)
                        oProperty.oValue = "bold";
                    else
                        oProperty.oValue = "normal";
                    break;
                case "font-style":
                    if (String.Compare(sValue, "true", true) == 0)
                        oProperty.oValue = "italic";
                    else
                        oProperty.oValue = "normal";
                    break;
                case sPropertyUseHeader:
                    if (String.Compare(sValue, "true", true) == 0)
                        oProperty.oValue = true;
                    else
                        oProperty.oValue = false;
                    break;
                default:
                    oProperty.oValue = sValue;
                    break;
            }
        }

        private String GetStringProperties(String sProperties, String sKey)
        {
            String sReturn = String.Empty;
            Int32 iPos, iInitPos, iEndPos;
            // Finds the key, then returns the text between the next two double quotes; for
            // HeaderStyle="Bold:true;BgColor:red" it returns Bold:true;BgColor:red. A missing key
            // or quote gives an empty string, which leaves that hashtable unchanged.
            iPos = sProperties.IndexOf(sKey);
            if (iPos != -1)
            {
                iInitPos = sProperties.IndexOf("\"", iPos);
                if (iInitPos != -1)
                {
                    iEndPos = sProperties.IndexOf("\"", iInitPos + 1);
                    if (iEndPos != -1)
                        sReturn = sProperties.Substring(iInitPos + 1, iEndPos - iInitPos - 1);
                }
            }
            return sReturn;
        }

        public void SetStyles(String sStyles)
        {
            // sStyles must not be null, because IndexOf is called on it.
            this.SetStyles(this.m_htHeaderStyles, GetStringProperties(sStyles, sPropertyHeaderStyle));
            this.SetStyles(this.m_htBodyStyles, GetStringProperties(sStyles, sPropertyBodyStyle));
            this.SetStyles(this.m_htTableStyle, GetStringProperties(sStyles, sPropertyTableStyle));
        }

        /// <summary> 
        /// Set styles from a String sintax
        /// </summary> 
        /// <param name = "htAttributes">Hashtable containing styles</param>
        /// <param name = "sStyle">String containing styles</param>
        private void SetStyles(Hashtable htAttributes, string sStyle)
        {
            // Entries have the form Name:Value, separated by ";", where Name is a property key
            // such as FontSize and not a CSS tag. Only the text between the first and second colon
            // is kept, and keys are not trimmed, so " Bold:true" is ignored.
            String[] styles = sStyle.Split(';');

            foreach (String sKeyValue in styles)
            {
                if (sKeyValue.Trim() != String.Empty)
                {
                    // A bad entry is skipped without stopping later ones; for example, BackColor
                    // in the table-style hashtable looks up a missing key and the unboxing cast
                    // throws.
                    try
                    {
                        string[] sDefinition = sKeyValue.Split(':');
                        if (sDefinition.Length >= 2)
                        {
                            string sKey = sDefinition[0];
                            // BackColor is accepted as another name for BgColor.
                            if (sKey == "BackColor")
                            {
                                //"background-color"
                                HTMLTableProperty oProperty = (HTMLTableProperty)htAttributes[sPropertyBackGroundColor];
                                this.UpdatePropertyValue(ref oProperty, sDefinition[1]);
                                htAttributes[sPropertyBackGroundColor] = oProperty;
                            }
                            if (htAttributes.ContainsKey(sKey))
                            {
                                HTMLTableProperty oProperty = (HTMLTableProperty)htAttributes[sKey];
                                this.UpdatePropertyValue(ref oProperty, sDefinition[1]);
                                // The write-back is needed because the Hashtable holds its own
                                // boxed copy of the struct.
                                htAttributes[sKey] = oProperty;
                            }
                        }
                    }
                    catch { /* Don't need any processing when errors*/}
                }
            }
        }

        private void CreateTableStyles(Hashtable htAttributes)
        {
            htAttributes.Clear();

            // UseHeader keeps a bool and Align has an empty CSS tag, because these two are only
            // read directly by WriteHeaders and CreateHTMLTable and are never written as CSS.
            htAttributes.Add(sPropertyUseHeader, new HTMLTableProperty(sPropertyUseHeader, false));   //con boolean
            htAttributes.Add(sPropertyCellAlign, new HTMLTableProperty("", "left"));

            
        }

        private void CreateDefaultStyles(Hashtable htAttributes)
        {
            htAttributes.Clear();

            // These entries set the default look of header and body cells; a style string can
            // change their values but never adds new keys.
            htAttributes.Add(sPropertyBackGroundColor, new HTMLTableProperty("background-color", "white"));
            htAttributes.Add(sPropertyForeColor, new HTMLTableProperty("color", "black"));
            htAttributes.Add(sPropertyFontName, new HTMLTableProperty("font-family", "Tahoma, Helvetica"));  
            htAttributes.Add(sPropertyBold, new HTMLTableProperty("font-weight", "normal"));        //con string  
            htAttributes.Add(sPropertyItalic, new HTMLTableProperty("font-style", "normal"));       //con string
            htAttributes.Add(sPropertyFontSize, new HTMLTableProperty("font-size", "9pt"));  
            htAttributes.Add(sPropertyCellAlign, new HTMLTableProperty("text-align", "left"));      //con string
        }
    }

    /// <summary>
    /// Pairs a CSS property name with its value; oValue is usually a string but holds a bool for
    /// UseHeader.
    /// </summary>
    public struct HTMLTableProperty
    {
        public string sHTMLTag;
        public Object oValue;

        public HTMLTableProperty(string sHTMLTag, Object oValue)
        {
            this.sHTMLTag = sHTMLTag;
            this.oValue = oValue;
        }
    }


}

/*
 * Renders a DataTable as an RTF table fragment. CRTFRenderTable parses a grid placeholder into a
 * creation path, an xpath, an optional numeric extension and a style text, loads rows through its
 * base class and hands them to CRTFTableHelper. CRTFTableHelper keeps three hashtables of
 * RTFTableProperty values (header, body and table) and updates them from quoted style strings. It
 * then writes an optional header row followed by one row per data row. Colors and fonts are stored
 * as indexes returned by the AddColorToTable and AddFontToTable handlers, so the caller owns the
 * document's color and font tables and must attach both handlers before SetProperties runs.
 */
#region

using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using System.Collections;
using PrireNor.WFES.Util;
using PrireNor.PAL.Util;
using Prirenor.UtilCommon;
using PrireNor.EntityManager;
using Prirenor.Trace;

#endregion

namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Renders the data of a grid as an RTF table.
    /// </summary>
    public class CRTFRenderTable : CRenderTable
    {
        #region Constructors

        /// <summary>
        /// The entity instance for idEntity and idKey is loaded before the base constructor runs.
        /// </summary>
        public CRTFRenderTable(int idEntity, long idKey, CultureInfo currentUICulture, CultureInfo currencyCulture, bool scopeEnabled, long idScope, string sEntityContext)
            : base(CEntityManager.GetEntity(idEntity, idKey), currentUICulture, currencyCulture, scopeEnabled, idScope, sEntityContext)
        {
        }

        /// <summary>
        /// Same as the other constructor but takes the cultures as object. A non-null value that is
        /// not a CultureInfo throws InvalidCastException.
        /// </summary>
        public CRTFRenderTable(int idEntity, long idKey, object currentUICulture, object currencyCulture, bool scopeEnabled, long idScope, string sEntityContext)
            : base(CEntityManager.GetEntity(idEntity, idKey), (CultureInfo)currentUICulture, (CultureInfo)currencyCulture, scopeEnabled, idScope, sEntityContext)
        {
        }

        #endregion

        /// <summary>
        /// Splits the placeholder after its first colon. Example: GRID:C:X:1.5
        /// TableStyle="UseHeader:false" gives C, X, 1.5 and TableStyle="UseHeader:false". The last
        /// element rejoins the colons the split broke inside the style text, then drops everything
        /// up to the first space. At least three colon-separated parts are needed after the first
        /// colon, or indexing throws IndexOutOfRangeException.
        /// </summary>
        private string[] GetGridParametersArray(string match)
        {
            string[] tableParameters = new string[4];

            int indexOfh = match.IndexOf(':', 0);
            string[] gridParameters = match.Substring(indexOfh + 1, match.Length - (indexOfh + 1)).Split(':');

            tableParameters[0] = gridParameters[0]; //creationPath
            tableParameters[1] = gridParameters[1]; //xPath
            tableParameters[2] = gridParameters[2].Split(' ')[0];
            tableParameters[3] = String.Join(":", gridParameters, 2, gridParameters.Length - 2);
            tableParameters[3] = tableParameters[3].Substring(tableParameters[3].IndexOf(' ') + 1, tableParameters[3].Length - (tableParameters[3].IndexOf(' ') + 1));

            return tableParameters;
        }


        /// <summary>
        /// The whole placeholder, not just its style part, goes to SetProperties, because
        /// GetStringProperties finds each style key by searching the text. A table with no rows
        /// returns an empty string, and no helper is created.
        /// </summary>
        public string CreateRTFTable(string sParams, CRTFTableHelper.AddColorToTableDelegate eventAddColor, CRTFTableHelper.AddFontToTableDelegate eventAddFont)
        {

            string[] arrParameters = GetGridParametersArray(sParams);
            if (arrParameters.Length < 3)
            {
                throw new ApplicationException(CResources.GetResourceString("CRTFTableHelper_FormatError", "The grid format is incorrect."));
            }

            string sCreation = arrParameters[0];
            string sXPath = arrParameters[1];
            string sExt = "1.0";

            if (arrParameters.Length > 3)
            {
                try
                {
                    string sTest = arrParameters[2];
                    Convert.ToDouble(sTest);
                    sExt = sTest;
                }
                catch { }
            }

            DataTable dtData = GetFormDataTable(sCreation, sXPath, sExt);
            if (dtData.Rows.Count > 0)
            {
                CRTFTableHelper rtfTableHelper = new CRTFTableHelper();
                rtfTableHelper.AddColorToTable += eventAddColor;
                rtfTableHelper.AddFontToTable += eventAddFont;
                rtfTableHelper.SetProperties(sParams);
                return rtfTableHelper.GetTableRTF(dtData);
            }
            return string.Empty;
        }
    }

    public class CRTFTableHelper
    {
        /// <summary>
        /// These names are both the keys before the colon in style strings and the keys of the
        /// property hashtables.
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
        /// GetTableRTF sets this field and every writer method reads it, so one helper renders one
        /// table at a time.
        /// </summary>
        private DataTable m_dtData;
        private Hashtable m_htHeaderStyles;
        /// <summary>
        /// Values are in twips: 10 is the cell gap, 50 is the left edge of the first cell, and 9600
        /// is the total width shared by the columns.
        /// </summary>
        private int m_iCellPadding = 10;
        private int m_iLeftBorder = 50;
        /// <summary>
        /// Filled by SetColumnsWidth; it stays null until then.
        /// </summary>
        private int[] m_aColumnWidth = null;
        private int m_iDefaultColumnGridWidth = 9600;
        public int DefaultColumnGridWidth
        {
            get { return m_iDefaultColumnGridWidth; }
            set { m_iDefaultColumnGridWidth = value; }
        }

        private Hashtable m_htBodyStyles;
        private Hashtable m_htTableStyles;

        /// <summary>
        /// Each handler must return the index of the color or font in the caller's RTF table; that
        /// index is written after \cf or \f.
        /// </summary>
        public delegate int AddColorToTableDelegate(Color oColor);
        public event AddColorToTableDelegate AddColorToTable;

        public delegate int AddFontToTableDelegate(string sFont);
        public event AddFontToTableDelegate AddFontToTable;

        /// <summary>
        /// Header and body start with the same defaults. The table hashtable has only UseHeader and
        /// Align, so any other key in a TableStyle string is ignored.
        /// </summary>
        public CRTFTableHelper()
        {
            m_htHeaderStyles = new System.Collections.Hashtable();
            m_htBodyStyles = new System.Collections.Hashtable();
            m_htTableStyles = new System.Collections.Hashtable();

            //Create the default properties
            CreateDefaultStyles(m_htHeaderStyles);
            CreateDefaultStyles(m_htBodyStyles);

            m_htTableStyles.Add(sPropertyUseHeader, new RTFTableProperty(ERTFTablePropertyType.Bool, true));
            m_htTableStyles.Add(sPropertyCellAlign, new RTFTableProperty(ERTFTablePropertyType.Align, "\\ql"));
        }

        private void CreateDefaultStyles(Hashtable htAttributes)
        {
            htAttributes.Clear();
            // A background of -1 means no cell shading in WriteCellBorders, and the 0 indexes are
            // the first color and font entries. Font size 24 is in half-points, which is 12 pt.
            htAttributes.Add(sPropertyBackGroundColor, new RTFTableProperty(ERTFTablePropertyType.Color, -1));
            htAttributes.Add(sPropertyForeColor, new RTFTableProperty(ERTFTablePropertyType.Color, 0)); //Black
            htAttributes.Add(sPropertyFontName, new RTFTableProperty(ERTFTablePropertyType.Font, 0)); //First Font
            htAttributes.Add(sPropertyBold, new RTFTableProperty(ERTFTablePropertyType.Bool, false)); 
            htAttributes.Add(sPropertyItalic, new RTFTableProperty(ERTFTablePropertyType.Bool, false)); 
            htAttributes.Add(sPropertyFontSize, new RTFTableProperty(ERTFTablePropertyType.FontSize, 24)); 
            htAttributes.Add(sPropertyCellAlign, new RTFTableProperty(ERTFTablePropertyType.Align, "\\ql")); 
        }

        /// <summary>
        /// Converts style text according to the property's type. Color and font go through the
        /// event handlers and store the returned index; a missing handler throws, and SetStyles
        /// catches it. Bool is true only for a case-insensitive "true". Font size is doubled into
        /// half-points and stored as a float, so 10.5 becomes 21. Align maps right and center and
        /// falls back to \ql for anything else.
        /// </summary>
        private void UpdatePropertyValue(ref RTFTableProperty oProperty, string sValue)
        {
            switch (oProperty.oType)
            {
                case ERTFTablePropertyType.Color:
                    Color oColor = System.Drawing.ColorTranslator.FromHtml(sValue);
                    int iColorIndex = this.AddColorToTable(oColor);
                    oProperty.oValue = iColorIndex;
                    break;

                case ERTFTablePropertyType.Font:
                    int iFontIndex = this.AddFontToTable(sValue);
                    oProperty.oValue = iFontIndex;
                    break;

                case ERTFTablePropertyType.Bool:
                    bool bvalue = false;
                    if (string.Compare(sValue, "true", true) == 0)
                    {
                        bvalue = true;
                    }
                    oProperty.oValue = bvalue;
                    break;

                case ERTFTablePropertyType.FontSize:
                    float iFontSize = (float)System.Convert.ToDouble(sValue) * 2;
                    oProperty.oValue = iFontSize;
                    break;

                case ERTFTablePropertyType.Align:
                    string sAlign = "\\ql";
                    switch (sValue.ToLower())
                    {
                        case "right":
                            sAlign = "\\qr";
                            break;
                        case "center":
                            sAlign = "\\qc";
                            break;
                    }
                    oProperty.oValue = sAlign;
                    break;
            }
        }

        /// <summary>
        /// Parses Key:Value;Key:Value text. Only keys already in the hashtable are updated, and
        /// only the text between the first and second colon is used as the value. An exception in
        /// one entry is swallowed and leaves that property unchanged, so the remaining entries are
        /// still applied.
        /// </summary>
        private void SetStyles(Hashtable htAttributes, string sStyle)
        {
            foreach (string sAttribute in sStyle.Split(';'))
            {
                if (sAttribute.Trim() != string.Empty)
                {
                    try
                    {
                        string[] aProperty = sAttribute.Split(':');
                        if (aProperty.Length >= 2)
                        {
                            string sKeyProperty = aProperty[0];
                            if (htAttributes.ContainsKey(sKeyProperty))
                            {
                                RTFTableProperty property = (RTFTableProperty)htAttributes[sKeyProperty];
                                // Strips a pt suffix, so 12pt and 12 both give 24 half-points.
                                if (sKeyProperty == CRTFTableHelper.sPropertyFontSize)
                                {
                                    UpdatePropertyValue(ref property, aProperty[1].Replace("pt", ""));
                                }
                                else
                                {
                                    UpdatePropertyValue(ref property, aProperty[1]);
                                }
                                // RTFTableProperty is a struct, so the updated copy has to be
                                // written back into the hashtable.
                                htAttributes[sKeyProperty] = property;
                            }
                        }
                    }
                    catch
                    { }
                }
            }
        }

        public void SetHeaderStyles(string sStyle)
        {
            SetStyles(m_htHeaderStyles, sStyle);
        }

        public void SetBodyStyles(string sStyle)
        {
            SetStyles(m_htBodyStyles, sStyle);
        }

        public void SetTableStyles(string sStyle)
        {
            SetStyles(m_htTableStyles, sStyle);
        }

        /// <summary>
        /// Each key is looked up in the same text. A missing key yields an empty string, which
        /// leaves that style table unchanged and sets a single default-width column entry.
        /// </summary>
        public void SetProperties(string sProperties)
        {
            SetHeaderStyles(GetStringProperties(sProperties, sPropertyHeaderStyle));
            SetBodyStyles(GetStringProperties(sProperties, sPropertyBodyStyle));
            SetTableStyles(GetStringProperties(sProperties, sPropertyTableStyle));
            SetColumnsWidth(GetStringProperties(sProperties, sPropertyColumnWidth));
        }

        /// <summary>
        /// Finds the first occurrence of the key anywhere in the text and returns what lies between
        /// the next two double quotes. Example: in HeaderStyle="Bold:true;FontSize:10pt", the key
        /// HeaderStyle gives Bold:true;FontSize:10pt. No key, no opening quote or no closing quote
        /// returns an empty string.
        /// </summary>
        private string GetStringProperties(string sProperties, string sKey)
        {
            string sValue = string.Empty;
            int iIndexOfKey = sProperties.IndexOf(sKey); //Search At the beginning
            if (iIndexOfKey != -1)
            {
                int iStartIndexOfValue = sProperties.IndexOf("\"", iIndexOfKey);
                if (iStartIndexOfValue != -1)
                {
                    int iEndIndexOfValue = sProperties.IndexOf("\"", iStartIndexOfValue + 1);
                    if (iEndIndexOfValue != -1)
                    {
                        sValue = sProperties.Substring(iStartIndexOfValue + 1, iEndIndexOfValue - iStartIndexOfValue - 1);
                    }
                }
            }
            return sValue;
        }

        /// <summary>
        /// Each semicolon-separated entry becomes one width in twips. Blank entries, and entries
        /// Convert.ToInt16 rejects (non-numeric or above 32767), fall back to the default grid
        /// width.
        /// </summary>
        public void SetColumnsWidth(string sColumnWidth)
        {
            try
            {
                string[] aColumnWidth = sColumnWidth.Split(';');
                m_aColumnWidth = new int[aColumnWidth.Length];
                for (int i = 0; i < aColumnWidth.Length; i++)
                {
                    int iColumnWidth = m_iDefaultColumnGridWidth;
                    if (aColumnWidth[i].Trim() != string.Empty)
                    {
                        try
                        {
                            iColumnWidth = Convert.ToInt16(aColumnWidth[i]);
                        }
                        catch
                        {
                        }
                    }
                    m_aColumnWidth[i] = iColumnWidth;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the configured width for the column, or the default when no widths were set or
        /// the index is past the end of the list.
        /// </summary>
        private int GetColumnWidth(int iColumnIndex)
        {
            int iColumnWidth = m_iDefaultColumnGridWidth;
            if (m_aColumnWidth != null)
            {
                if (m_aColumnWidth.Length > iColumnIndex)
                {
                    iColumnWidth = m_aColumnWidth[iColumnIndex];
                }
            }
            return iColumnWidth;
        }
        /// <summary>
        /// Splits the total grid width evenly across the columns. The integer division happens
        /// before the conversion, so 9600 over 7 columns gives 1371 twips. The only caller runs
        /// this inside its column loop, so the count is never zero here.
        /// </summary>
        private int GetColumnWidth8(int iNumColumns)
        {

            return Convert.ToInt32(Math.Truncate(Convert.ToDouble(m_iDefaultColumnGridWidth / iNumColumns)));
        }

        /// <summary>
        /// Writes one cell definition per column, with single 15-twip borders on all four sides.
        /// \cellx takes each cell's right edge, so positions accumulate from the left border: with
        /// four columns of 2400, the edges are 2450, 4850, 7250 and 9650.
        /// </summary>
        private void WriteCellBorders(StringBuilder sbRtf, int iBackColorIndex)
        {
            int iCurrent = m_iLeftBorder;
            int i = 0;
            int iColumnWidth = 105;
            for (int j = 0; j < m_dtData.Columns.Count; j++)
            {
                iColumnWidth = GetColumnWidth8(m_dtData.Columns.Count);
                // A value of -1 is the default background and writes no \clcbpat shading.
                if (iBackColorIndex != -1)
                {
                    sbRtf.Append(string.Format("\\clcbpat{0}", iBackColorIndex));
                }
                sbRtf.Append("\\clbrdrt\\brdrw15\\brdrs ");
                sbRtf.Append("\\clbrdrl\\brdrw15\\brdrs ");
                sbRtf.Append("\\clbrdrb\\brdrw15\\brdrs ");
                sbRtf.Append("\\clbrdrr\\brdrw15\\brdrs ");

                iCurrent = iCurrent + iColumnWidth;
                sbRtf.Append("\\cellx" + iCurrent.ToString() + " ");
                i++;
            }
        }
        private string ConvertToRTF(string inputText)
        {

            // Compile a regular expression with a string
            Regex regex = new Regex("^([a-zA-ZÑñ@\\[\\]./,_*+/0-9 \n\r]|-)+$");

            StringBuilder outputText = new StringBuilder();

            for (int counter = 0; counter < inputText.Length; counter++)
            {

                char character = inputText[counter];
                string textToAppend = character.ToString();
                if (!regex.IsMatch(inputText[counter].ToString()))
                {

                    int valSearch = (int)character;

                    if (valSearch <= 255)
                    {

                        byte[] bbytes = System.Text.Encoding.Default.GetBytes(new char[] { character });
                        string hexValue = System.Convert.ToString(bbytes[0], 16);

                        textToAppend = "\\'" + hexValue;

                    }
                    else
                    {
                        // Escape it with RTF codes
                        textToAppend = "\\u" + System.Convert.ToInt32(character) + " ?";
                    }
                }
                else if ((int)character > 255)
                {
                    textToAppend = "\\u" + System.Convert.ToInt32(character) + " ?";
                }
                outputText.Append(textToAppend);
            }

            // Tab is escaped as \'9, with no leading zero, and the second replacement turns that
            // into the \tab control word. The first replacement targets the escapes for bytes 0D
            // followed by 0A.
            outputText = outputText.Replace("\\'d\\'a", "\\par ");

            outputText = outputText.Replace("\\'9", "\\tab ");
            return outputText.ToString();
        }
        /// <summary>
        /// One row definition and one set of cell borders are written before the loop. Each data
        /// row then writes its paragraph font settings, its cells and \row.
        /// </summary>
        private void WriteData(StringBuilder sbRtf)
        {
            WriteTableDefinition(sbRtf);
            int iBackColorIndex = (int)GetPropertyValue(m_htBodyStyles, sPropertyBackGroundColor, -1);
            WriteCellBorders(sbRtf, iBackColorIndex);


            foreach (DataRow drData in m_dtData.Rows)
            {
                //Write Header Font and align
                sbRtf.Append("\\pard");
                sbRtf.Append(GetFontAttributes(this.m_htBodyStyles));

                //Write the cells
                for (int i = 0; i < m_dtData.Columns.Count; i++)
                {
                    sbRtf.Append("\\intbl ");
                    // DBNull cells are written as a single space.
                    if (drData[i] != DBNull.Value)
                    {
                        // Cell text is escaped before it is written.
                        sbRtf.Append(ConvertToRTF(drData[i].ToString()));
                    }
                    else
                    {
                        sbRtf.Append(" ");
                    }
                    sbRtf.Append("\\cell{\\nonesttables\\par}");
                }

                //Row closing
                sbRtf.Append("\\row ");
            }
        }

        /// <summary>
        /// Builds the paragraph formatting run; with the default styles it yields
        /// \ql\cf0\b0\i0\f0\fs24. Font size is read with ToString because it is the int 24 until
        /// SetStyles replaces it with a float.
        /// </summary>
        private string GetFontAttributes(Hashtable htAttributes)
        {
            int iForeColor = (int)GetPropertyValue(htAttributes, sPropertyForeColor, 1);
            int iFontName = (int)GetPropertyValue(htAttributes, sPropertyFontName, 1);
            string sBold = ((bool)GetPropertyValue(htAttributes, sPropertyBold, false)) ? "\\b" : "\\b0";
            string sItalic = ((bool)GetPropertyValue(htAttributes, sPropertyItalic, false)) ? "\\i" : "\\i0";
            string sFontSize = (GetPropertyValue(htAttributes, sPropertyFontSize, 24)).ToString();
            string sCellAlign = (GetPropertyValue(htAttributes, sPropertyCellAlign, "\\ql")).ToString();

            return string.Format(@"{5}\cf{1}{3}{4}\f{2}\fs{0} ", sFontSize, iForeColor, iFontName, sBold, sItalic, sCellAlign);
        }

        /// <summary>
        /// The whole header row is skipped when the table style sets UseHeader to false. Each
        /// header cell shows the column's DisplayName extended property when present, otherwise the
        /// column name, escaped the same way as body text.
        /// </summary>
        private void WriteHeaders(StringBuilder sbRtf)
        {
            bool bUseHeader = (bool)GetPropertyValue(m_htTableStyles, sPropertyUseHeader, true);
            if (bUseHeader)
            {
                WriteTableDefinition(sbRtf);
                int iBackColorIndex = (int)GetPropertyValue(m_htHeaderStyles, sPropertyBackGroundColor, -1);
                WriteCellBorders(sbRtf, iBackColorIndex);


                //Write Header Font and align
                string sHeaderFont = GetFontAttributes(this.m_htHeaderStyles);
                sbRtf.Append(sHeaderFont);

                //Write the cells
                foreach (DataColumn dc in m_dtData.Columns)
                {
                    // Header names and display names are escaped like body cell text.
                    sbRtf.Append(@"\pard\intbl " + sHeaderFont);
                    string sHeader = dc.ColumnName;
                    if (dc.ExtendedProperties.ContainsKey("DisplayName"))
                    {
                        sHeader = dc.ExtendedProperties["DisplayName"].ToString();
                    }
                    sbRtf.Append(ConvertToRTF(sHeader));
                    sbRtf.Append("\\cell{\\nonesttables\\par}");
                }

                //Row closing
                sbRtf.Append("\\row ");
            }
        }


        /// <summary>
        /// The table-level Align becomes a row alignment by putting tr after the backslash, so \ql
        /// becomes \trql and \qc becomes \trqc.
        /// </summary>
        protected void WriteTableDefinition(StringBuilder sbRtf)
        {
            string sCellAlign = (GetPropertyValue(m_htTableStyles, sPropertyCellAlign, "\\ql")).ToString();
            sCellAlign = sCellAlign.Replace("\\", "\\tr");
            sbRtf.Append(string.Format(@"\trowd\trgaph{0}{1} ", m_iCellPadding, sCellAlign));
            sbRtf.Append(@"\trbrdrt\brdrs\brdrw10 ");
            sbRtf.Append(@"\trbrdrl\brdrs\brdrw10 ");
            sbRtf.Append(@"\trbrdrb\brdrs\brdrw10 ");
            sbRtf.Append(@"\trbrdrr\brdrs\brdrw10 ");
            sbRtf.Append(@"\trpaddl108\trpaddr108\trpaddfl3\trpaddfr3");
        }

        /// <summary>
        /// Returns the stored value boxed as object, and callers cast it to the type the property
        /// was created with. The default passed in applies only when the key is absent.
        /// </summary>
        private object GetPropertyValue(Hashtable htProperties, string sKeyValue, object oDefaultValue)
        {
            object oValue = oDefaultValue;
            if (htProperties.ContainsKey(sKeyValue))
            {
                oValue = ((RTFTableProperty)htProperties[sKeyValue]).oValue;
            }
            return oValue;
        }

        /// <summary>
        /// Writes the header first, then the body, then a closing \pard\par that ends the table
        /// with an empty paragraph.
        /// </summary>
        public string GetTableRTF(DataTable dtData)
        {
            m_dtData = dtData;
            StringBuilder sbRtf = new StringBuilder();
            WriteHeaders(sbRtf);
            WriteData(sbRtf);
            sbRtf.Append(@"\pard\par ");

            return sbRtf.ToString();
        }
    }

    /// <summary>
    /// Pairs a property's kind with its current value. The kind decides how UpdatePropertyValue
    /// parses new text and which type callers cast the value to.
    /// </summary>
    public struct RTFTableProperty
    {
        public ERTFTablePropertyType oType;
        public object oValue;

        public RTFTableProperty(ERTFTablePropertyType oType, object oValue)
        {
            this.oType = oType;
            this.oValue = oValue;
        }
    }
}

/*
 * Writes HTML fragments and small JavaScript blocks straight into the response of the ISite page
 * context given to the constructor, mostly through W, so output appears in the order the methods
 * are called. Callers open and close elements with paired calls such as Table and FTable or Form
 * and FForm. List boxes are filled from DataSet or DataView rows by column index. The
 * dependent-list methods also emit a client array arr{name} holding text, value and related value
 * per row. WSelected and WChecked pick marked options by comparing string forms, and the static
 * WPButton*Code methods return markup instead of writing it.
 */
using PrireNor.Defs;
using System;
using System.Data;
using PrireNor.Util;
using System.Text;

namespace PrireNor.Render.Util
{
    public class CHTML
    {

        #region properties ...
        /// <summary>
        /// Page context that every write goes through; it also supplies the Request, Server and
        /// Response objects used below.
        /// </summary>
        private ISite m_PageContext;
		/// <summary>
		/// The leading space lets the attribute be appended straight after a preceding attribute's
		/// closing quote.
		/// </summary>
		private const string SELECTED = " selected";
		private const string CHECKED = " checked";

		/// <summary>
		/// Index 0 is a placeholder so that indexes 1 to 12 match month numbers, as GetMonth and
		/// BuildDateListBox use them.
		/// </summary>
		public string[] MONTHS = new string[] { "---Mes----", 
												  "Enero", "Febrero", "Marzo", 
												  "Abril", "Mayo", "Junio",
												  "Julio", "Agosto", "Septiembre",
												  "Octubre", "Noviembre","Diciembre"
											  };

		/// <summary>
		/// Index 0 is a placeholder; GetDayofWeek adds one, so day 0 maps to "Domingo".
		/// </summary>
		public string[] DAYS = new string[] { "---Semana----", 
												"Domingo", "Lunes", "Martes", 
												"Miércoles", "Jueves", "Viernes", 
												"Sábado"
											  };
        #endregion

				#region Contructors

        public CHTML(ISite PageContext)
        {
            m_PageContext = PageContext;
        }
		#endregion

		#region Public methods
        /// <summary>
        /// True only for the DBNull.Value singleton; a plain null returns false.
        /// </summary>
        public static bool IsDBNull(object oVal)
        {
            return (oVal == DBNull.Value);
        }

        /// <summary>
        /// Writes through Response.Write; most methods end up here, while WEnc and WL use RespWrite
        /// instead.
        /// </summary>
        public void W(string sString)
        {
			m_PageContext.Response.Write(sString);
        }

        /// <summary>
        /// Writes nothing when CHelper.IsNull reports the value as null; otherwise writes its
        /// ToString text.
        /// </summary>
        public void W(object oVal)
        {
            if (!CHelper.IsNull(oVal))
            {
                W(oVal.ToString());
            }
        }

        /// <summary>
        /// HTML-encodes through the page's Server object and writes via RespWrite rather than
        /// Response.Write.
        /// </summary>
        public void WEnc(string sString)
        {
			m_PageContext.RespWrite(m_PageContext.Server.HtmlEncode(sString));
        }

        public void WL(string sString)
        {
			// Appends <BR>, so each call ends with a visible line break.
			m_PageContext.RespWrite(sString + "<BR>");
        }

        /// <summary>
        /// Writes only a carriage return, which breaks the HTML source line without changing the
        /// rendered page.
        /// </summary>
        public void CEnter()
        {
            W("\r");
        }

        /// <summary>
        /// The text is placed unchanged inside a single-quoted JavaScript string, so callers pass
        /// text that fits there.
        /// </summary>
        public void Msgbox(string sText)
        {
            W("<script language=\"javascript\">alert('" + sText + "');</script>");
        }

        public void LongDate(string sDate)
        {
            // An empty string writes nothing.
            if (sDate.Length > 0)
            {
                // Turns "a.m." and "p.m." into "am" and "pm" so Convert.ToDateTime can parse them;
                // for example, "5:10 p.m." becomes "5:10 pm".
                string sParsedDate = sDate.Replace(".m.", "m");
                this.ShortDate(Convert.ToDateTime(sParsedDate));
            }
        }

        public void LongDate(DateTime tDate)
        {
            W(CDateFormatter.ToLongDateString(tDate));
        }

        /// <summary>
        /// Empty input writes nothing; any other text must parse with Convert.ToDateTime under the
        /// current culture.
        /// </summary>
        public void ShortDate(string sDate)
        {
            if (sDate.Length > 0)
            {
                string sParsedDate = sDate;
                this.ShortDate(Convert.ToDateTime(sParsedDate));
            }
        }

        public void ShortDate(DateTime tDate)
        {
            W(CDateFormatter.ToShortDateString(tDate));
        }

        /// <summary>
        /// There is no empty check here; the value goes straight to Convert.ToDateTime.
        /// </summary>
        public void ShortDate(object oDate)
        {
            this.ShortDate(Convert.ToDateTime(oDate));
        }

		/// <summary>
		/// Gets the last day of a month
		/// </summary>
		/// <param name="iMonthNum">Month number</param>
		/// <param name="iYearNum">Year value</param>
		/// <returns>Last day of a month</returns>
        public DateTime GetLastDay(int iMonthNum, int iYearNum)
        {
            DateTime tDate;

            if (iMonthNum == 12)
            {
                tDate = Convert.ToDateTime("1/1/" + iYearNum.ToString());
            }
            else
            {
                tDate = Convert.ToDateTime((iMonthNum + 1) + "/1/" + iYearNum.ToString());
            }
            // The date text is built month first, so the parse relies on a culture that reads it
            // that way. Stepping back one day from the first of the next month gives the last day;
            // for example, month 2 of 2024 parses "3/1/2024" and returns 29 February.
            return tDate.AddDays(-1);
        }

        public string GetDayofWeek(int iDay)
        {
            // Expects 0 to 6, with Sunday as 0, as in DayOfWeek; 6 gives "Sábado", and 7 falls
            // past the end of the array.
            return (this.DAYS[iDay + 1]);
        }

        public string GetMonth(int iMonth)
        {
            // Values 1 to 12 give month names; 0 gives the placeholder text.
            return (this.MONTHS[iMonth]);
        }

        public void DoLoop(object vVar1, int iBegin, int iEnd)
        {
            // Writes the value iEnd - iBegin + 1 times; for example, 1 to 3 writes it three times.
            // Nothing is written when iEnd is less than iBegin.
            for (int i = iBegin; i <= iEnd; i++)
                W(vVar1.ToString());
        }
        #endregion
        
        #region HTML Tags
                
        /// <summary>
        /// sEvents is written as raw attribute text, and sQS is appended directly to the href, so
        /// it carries its own "?" or "&amp;". The target attribute appears only for a non-empty
        /// sTarget.
        /// </summary>
        public void A(string sHref, string sEvents, string sTarget, string sClass, string sQS, string sText)
        {
            W("<a " + sEvents + " href=\"" + sHref + sQS + "\"" + (sTarget.Length > 0 ? "target=\"" + sTarget + "\"" : string.Empty) + " class=\"" + sClass + "\" >" + sText + "</a>");
        }

        public void Form(string sName, string sAction, string sMethod, string sEvents)
        {
            // All arguments are written unencoded into the attributes, with events placed before
            // name.
            W("<form " + sEvents + " name=\"" + sName + "\" action=\"" + sAction + "\" method=\"" + sMethod + "\">");
            this.CEnter();
        }

        /// <summary>
        /// Replays every posted form field and query string parameter as hidden inputs so that a
        /// later submit carries them on. With bPrintFormTag false, only the inputs are written, for
        /// a form the caller opens itself.
        /// </summary>
        public void HiddenForm(bool bPrintFormTag, string sName, string sAction, string sMethod, string sEvents)
        {
            if (bPrintFormTag)
                W("<form " + sEvents + " name=\"" + sName + "\" action=\"" + sAction + "\" method=\"" + sMethod + "\">");

			foreach ( object oControl in m_PageContext.Request.Form )
            { 
                // Both name and value are HTML-encoded; a key present in both collections yields
                // two hidden inputs with the same name.
                W("<input type=\"hidden\" name=\"" + m_PageContext.Server.HtmlEncode(oControl.ToString()) + "\" value=\"" + m_PageContext.Server.HtmlEncode(m_PageContext.Request.Form[oControl.ToString()]) + "\">");
            }

			foreach ( object oControl in m_PageContext.Request.QueryString )
            {
                W("<input type=\"hidden\" name=\"" + m_PageContext.Server.HtmlEncode(oControl.ToString()) + "\" value=\"" + m_PageContext.Server.HtmlEncode(m_PageContext.Request.QueryString[oControl.ToString()]) + "\">");
            }

            if (bPrintFormTag)
                W("</form>");
        }

        public void TextBox(string sType, string sName, string sSize, string sMaxLength, string vValue, string sClass, string sEvents)
        {
			// Only the value is trimmed; the other arguments go into the tag as given.
			W("<input " + sEvents + " type=\"" + sType + "\" name=\"" + sName + "\" size=\"" + sSize + "\" maxlength=\"" + sMaxLength + "\" value=\"" + vValue.Trim() + "\" class=\"" + sClass + "\">");
            this.CEnter();
        }

        /// <summary>
        /// Same as the full overload, with the checked flag off.
        /// </summary>
        public void Button(string sType, string sName, string vValue, string sTitle, string sClass, string sEvents)
        {
            Button(sType, sName, vValue, sTitle, sClass, sEvents, false);
        }

        public void Button(string sType, string sName, string vValue, string sTitle, string sClass, string sEvents, bool bChecked)
        {
            // bChecked adds the " checked" attribute, as used by checkbox or radio types.
            W("<input " + sEvents + " type=\"" + sType + "\"  name=" + sName + " value=\"" + vValue.Trim() + "\" title=\"" + sTitle + "\" class=\"" + sClass + "\" "+(bChecked ? CHECKED : string.Empty) + ">");
        }


        #region Fancy button

        /// <summary>
        /// Wraps WPButton in a table cell followed by a 10px-wide spacer cell.
        /// </summary>
        public void WPButtonCell(string sType, string sName, string vValue, string sTitle, string sClass, string sEvents)
        {
            W("<td>");
            WPButton(sType, sName, vValue, sTitle, sClass, sEvents);
            W("");
            W("<td style=\"width:10px\">");
            W("");
            W("");
        }

        /// <summary>
        /// Shorthand for no float and no href.
        /// </summary>
        public static string WPButtonBeginCode()
        {
            return WPButtonBeginCode(false);
        }

        public static string WPButtonBeginCode(bool floatLeft)
        {
            return WPButtonBeginCode(floatLeft, false);
        }

        /// <summary>
        /// Opens a one-row, 21px-high table with a left-edge image cell and a nowrap cell holding
        /// an open anchor of class WPButton. The caller appends the button content and then
        /// WPButtonEndCode, which closes the anchor, adds the right-edge image and closes the
        /// table. floatLeft adds a float:left style, and useHRef gives the anchor a
        /// javascript:void(0) href.
        /// </summary>
        public static string WPButtonBeginCode(bool floatLeft, bool useHRef)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\" height=\"21px\" ");
            if(floatLeft)
            {
                sb.Append(" style=\"float:left;\" ");
            }
            sb.Append(">\n");
            sb.Append(" <tr>\n");
            sb.Append("  <td width=\"2px\" valign=\"top\">\n");
            sb.Append("    <img src=\"../../img/WorkPortal/WPLeftButton.gif\" border=\"0\" width=\"2\" height=\"21\">\n");
            sb.Append("  </td>\n");
            sb.Append("  <td nowrap>\n");
            sb.Append("\t\t<a class=\"WPButton\" ");
            if (useHRef)
            {
                sb.Append(" href=\"javascript:void(0)\"");
            }
            sb.Append(">");

            return sb.ToString();
        }

        /// <summary>
        /// Same markup as WPButtonBeginCode, but the left cell has no edge image; pair it with
        /// WPButtonEndCodeLogin.
        /// </summary>
        public static string WPButtonBeginCodeLogin(bool floatLeft, bool useHRef)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\" height=\"21px\" ");
            if (floatLeft)
            {
                sb.Append(" style=\"float:left;\" ");
            }
            sb.Append(">\n");
            sb.Append(" <tr>\n");
            sb.Append("  <td width=\"2px\" valign=\"top\">\n");
            sb.Append("  </td>\n");
            sb.Append("  <td nowrap>\n");
            sb.Append("\t\t<a class=\"WPButton\" ");
            if (useHRef)
            {
                sb.Append(" href=\"javascript:void(0)\"");
            }
            sb.Append(">");

            return sb.ToString();
        }



        public static string WPButtonEndCode()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\t\t</a>\n");
            sb.Append("  </td>\n");
            sb.Append("  <td width=\"2px\" valign=\"top\">\n");
            sb.Append("    <img src=\"../../img/WorkPortal/WPRightButton.gif\" border=\"0\" width=\"2\" height=\"21\">\n");
            sb.Append("  </td>\n");
            sb.Append(" </tr>\n");
            sb.Append(" </table>\n");

            return sb.ToString();
        }

        /// <summary>
        /// Closes the markup opened by WPButtonBeginCodeLogin, with an empty right cell instead of
        /// the edge image.
        /// </summary>
        public static string WPButtonEndCodeLogin()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\t\t</a>\n");
            sb.Append("  </td>\n");
            sb.Append("  <td width=\"2px\" valign=\"top\">\n");
            sb.Append("  </td>\n");
            sb.Append(" </tr>\n");
            sb.Append(" </table>\n");

            return sb.ToString();
        }
        
        public static string WPButtonCode(string sType, string sName, string vValue, string sEvents)
        {
            // Double quotes become &quot; so the caption cannot end the value attribute early; for
            // example, Say "hi" becomes Say &quot;hi&quot;.
            vValue = vValue.Replace("\"", "&quot;");
            StringBuilder sb = new StringBuilder();
            sb.Append(WPButtonBeginCode());
            // The input sits inside the anchor opened by WPButtonBeginCode with its default
            // arguments, and it always gets the classes WPButtonI and BAMnColor.
            sb.Append("\t\t\t<input " + sEvents + " type=\"" + sType + "\"  name=" + sName + " value=\"" + vValue.Trim() + "\" class=\"WPButtonI BAMnColor\">");
            sb.Append(WPButtonEndCode());

            return sb.ToString();
        }

        /// <summary>
        /// Like the static overload, but also writes a title attribute.
        /// </summary>
        public string WPButtonCode(string sType, string sName, string vValue, string sTitle, string sClass, string sEvents)
        {
            vValue = vValue.Replace("\"", "&quot;");
            StringBuilder sb = new StringBuilder();
            sb.Append(WPButtonBeginCode());
            sb.Append("\t\t\t<input " + sEvents + " type=\"" + sType + "\"  name=" + sName + " value=\"" + vValue.Trim() + "\" title=\"" + sTitle + "\" class=\"WPButtonI BAMnColor\">");
            sb.Append(WPButtonEndCode());
            
            return sb.ToString();
        }

        /// <summary>
        /// Writes the wrapped button produced by WPButtonCode.
        /// </summary>
        public void WPButton(string sType, string sName, string vValue, string sTitle, string sClass, string sEvents)
        {
            W(WPButtonCode(sType, sName, vValue, sTitle, sClass, sEvents));
        }

        #endregion
        #endregion       

        #region Html Alternatives

        public void Comment(string sString)
        {
            W("<!--" + sString + " -->");
            this.CEnter();
        }

		/// <summary>
		/// Copies each posted field into a hidden input named "h_" plus the field key; for example,
		/// field id=5 becomes h_id with value 5. The prefixed name and the value are HTML-encoded,
		/// and size and maxlength are left empty.
		/// </summary>
		public void Frm2Hidden()
		{
            for (int i = 0; i < m_PageContext.Request.Form.Count; i++)
			{
				this.TextBox("Hidden" , m_PageContext.Server.HtmlEncode("h_" + m_PageContext.Request.Form.Keys[i]) , "" , "" , m_PageContext.Server.HtmlEncode(m_PageContext.Request.Form[i]) , "" , "");
			}
		}

        /// <summary>
        /// Returns " selected" when both values have the same string form, for example 3 and "3";
        /// DBNull on either side never selects.
        /// </summary>
        public string WSelected(object vVar1, object vVar2)
        {
            if (IsDBNull(vVar1) || IsDBNull(vVar2))
            {
                return ("");
            }
            else if (vVar1.ToString() == vVar2.ToString())
            {
                return (SELECTED);
            }
            else
            {
                return ("");
            }
        }

        /// <summary>
        /// Same rule as WSelected, but returns " checked".
        /// </summary>
        public string WChecked(object vVar1, object vVar2)
        {
            if (IsDBNull(vVar1) || IsDBNull(vVar2))
            {
                return ("");
            }
            else if (vVar1.ToString() == vVar2.ToString())
            {
                return (CHECKED);
            }
            else
            {
                return ("");
            }
        }

        public void BuildOptionBox(string sName, string sType, string sValue, string sSelected, string sClass, string sEvents)
        {

            // An empty name or value writes an error text in place of the input.
            if (sName.Length == 0 || sValue.Length == 0)
            {
                W("BuildCheckBox: Invalid parameters");
                return;
            }

            // The input is checked when sValue equals sSelected as text.
            W("<input " + sEvents + " type=\"" + sType + "\" name=\"" + sName + "\" class=\"" + sClass + "\"  value=\"" + sValue + "\"" + this.WChecked(sValue, sSelected) + ">");
        }

        public void BuildMainMenuItem(string sImagePath , int iItemId , string sItemName , string sDescription , string sClickEventFunction, bool bUseIndependentImage)
        {                        
             W("<tr>");
                W("<td width = \"10px\" valign=\"top\">");                    
                if (bUseIndependentImage)
                {
                    // sImagePath is then a format string whose {0} is replaced by the item id; for
                    // example, "menu{0}.gif" with id 7 gives "menu7.gif".
                    sImagePath = String.Format(sImagePath, iItemId);
                }
                                
                // Prefixing imgMenuId to the item id gives each menu image its own element id; the
                // image and the name link run the same click script.
                W("<img id=imgMenuId" + iItemId.ToString() + " style=\"CURSOR: pointer\" src=\"" + sImagePath + "\" onclick=\"" + sClickEventFunction + "\">");				
                W("");
                W("<td>");
					W("<TABLE border=\"0\">");
						W("<TR>");
							W("<TD colspan=\"2\"><B>");
								W("<a class =\"BAMnColor\" style=\"CURSOR: pointer\" onclick=\"" + sClickEventFunction + "\"> ");
									// The item name is written in upper case, while the
									// description below is written as given.
									W(sItemName.ToUpper());
								W("</a>");
							W("</B></TD></TR><TR><TD valign=\"top\">");
							W("<img src=\"../../img/WorkPortal/Menu/RedLittleArrow.gif\" align=\"top\"></td>");
							W("<TD>");
								W(sDescription);
							W("</TD></TR></TABLE></TD>");
						W("");
					// A separator row with a horizontal rule follows every item.
					W("<tr><TD colspan=\"2\"><HR color=\"#DBE6F0\" size=\"1px\"><br></TD></TR>");            
        }

        public void DSMainMenu(DataTable dtData, string sImagePath, string sItemIdColumnName, string sItemNameColumnName, string sDescripcionColumName, string sClickEvent, string[] sClickEventColumnArgs, bool bUseIndependentImage)
        {
            // An empty table writes nothing, not even the outer table tag.
            if (dtData.Rows.Count > 0)
            {
                W("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"60%\">");
                foreach (DataRow oRow in dtData.Rows)
                {
                    string oDescription = string.Empty;

                    // An empty column name leaves the description empty.
                    if (sDescripcionColumName.Length != 0)
                    {
                        oDescription = oRow[sDescripcionColumName].ToString();
                    }

                    // Values of the listed columns are collected in order to fill the placeholders
                    // of sClickEvent.
                    object[] oParameters = new object[sClickEventColumnArgs.Length];

                    for (int i = 0; i < oParameters.Length; i++)
                    {
                        oParameters[i] = oRow[sClickEventColumnArgs[i]];
                    }

                    // String.Format fills the click script; for example, "open({0},'{1}')" with
                    // columns ID and Name holding 4 and Ventas gives "open(4,'Ventas')". The id
                    // column must convert to an int.
                    BuildMainMenuItem(sImagePath, Convert.ToInt32(oRow[sItemIdColumnName]), oRow[sItemNameColumnName].ToString(), oDescription, String.Format(sClickEvent, oParameters), bUseIndependentImage);
                }
                W("</table>");
            }
        }

        /// <summary>
        /// Fills a list from the rows of the named table, taking value and text by column index;
        /// iCompareBy picks what sSelected is matched against, as in BuildOptionItem. With
        /// bPrintSelectTag false, only the options are written. The dash option comes first and is
        /// selected when sDashVal equals sSelected.
        /// </summary>
        public void DSListBox(bool bPrintSelectTag, string sName, int iSize, string sSelected, DataSet dsData, int iVals, int iTexts, int iCompareBy, bool bPrintDash, string sDashVal, string sClass, int iTabIndex, string sEvents, string sTableName)
        {
            if (bPrintSelectTag)
                W("<select name=\"" + sName + "\" size=\"" + iSize + "\"" + sEvents + " class=\"" + sClass + "\"" + GetTabIndex(iTabIndex) + ">");

            if (bPrintDash)
                this.W("<option value=\"" + sDashVal + "\"" + this.WSelected(sDashVal, sSelected) + ">----------------------</option>");

            foreach (DataRow dr in dsData.Tables[sTableName].Rows)
            {
                this.BuildOptionItem(dr[iVals].ToString(), dr[iTexts].ToString(), sSelected, iCompareBy);
            }
            if (bPrintSelectTag)
                W("</select>");
        }

        public void DSDepListBox(bool bPrintSelectTag, string sName, int iSize, string sSelected, DataSet dsData, int iVals, int iTexts, int iRels, bool bPrintContents, int iCompareBy, bool bPrintDash, string sDashVal, string sClass, int iTabIndex, string sEvents, string sTableName)
        {
            DSDepListBox(bPrintSelectTag, sName, iSize, sSelected, dsData, iVals, iTexts, iRels, bPrintContents, iCompareBy, bPrintDash, sDashVal, sClass, iTabIndex, sEvents, sTableName, "----------------------");
        }

        /// <summary>
        /// Always emits the attribute, including for index 0.
        /// </summary>
        private string GetTabIndex(int iTabIndex)
        {
            return " tabindex=\"" + iTabIndex + "\"";
        }
        
		/// <summary>
		/// Writes the options like DSListBox and also a script block defining arr{sName}, with one
		/// three-entry array per row holding text, value and the iRels column. With bPrintContents
		/// false, no row options are written, yet the array still holds every row. The script is
		/// written after the closing select tag.
		/// </summary>
		public void DSDepListBox( bool bPrintSelectTag , string sName , int iSize , string sSelected , DataSet dsData , int iVals , int iTexts , int iRels , bool bPrintContents , int iCompareBy , bool bPrintDash , string sDashVal , string sClass , int iTabIndex, string sEvents, string sTableName, string sDashText)
		{
			const string sArrayName = "\r<script language=\"JavaScript\">\r";
			string sScript = sArrayName;
			sScript += "var arr" + sName + " = new Array();\r";
			int iPos = 0;

            if (bPrintSelectTag)
                W("<select name=\"" + sName + "\" size=\"" + iSize + "\"" + sEvents + " class=\"" + sClass + "\"" + GetTabIndex(iTabIndex) + ">");

            if (bPrintDash)
            {
                W("<option value=\"" + sDashVal + "\"" + WSelected("0", sSelected) + ">" + sDashText + "</option>");

                // The dash entry takes position 0 with an empty value and related value, so row
                // entries start at 1.
                sScript += "arr" + sName + "[" + iPos + "]=new Array(3);\r";
                sScript += "arr" + sName + "[" + iPos + "][0]=\"" + sDashText + "\";\r";
                sScript += "arr" + sName + "[" + iPos + "][1]=\"\";\r";
                sScript += "arr" + sName + "[" + iPos + "][2]=\"\";\r";
                iPos++;
            }

			foreach ( DataRow dr in dsData.Tables[sTableName].Rows )
			{
                if (bPrintContents)
                {
                    //Build the option item
                    this.BuildOptionItem(dr[iVals].ToString(), dr[iTexts].ToString(), sSelected, iCompareBy);
                }
                    //Build arrays for javascript functions

                    sScript += "arr" + sName + "[" + iPos + "]=new Array(3);\r";
                    // Row values pass through ParseStringJS so that quotes and backslashes cannot
                    // break the JavaScript string literals.
                    sScript += "arr" + sName + "[" + iPos + "][0]=\"" + this.ParseStringJS(dr[iTexts]) + "\";\r";
                    sScript += "arr" + sName + "[" + iPos + "][1]=\"" + this.ParseStringJS(dr[iVals]) + "\";\r";
                    sScript += "arr" + sName + "[" + iPos + "][2]=\"" + this.ParseStringJS(dr[iRels]) + "\";\r";
                
					
				iPos++;
			}
			if (bPrintSelectTag)
                W("</select>");
			sScript += "</script>\r";
			W(sScript);
		}

		public void DVDepListBox( bool bPrintSelectTag , string sName , int iSize , string sSelected , DataView dsData , int iVals , int iTexts , int iRels , object oRelValue , bool bPrintContents , int iCompareBy , bool bPrintDash , string sDashVal , string sClass , int iTabIndex, string sEvents)
		{
			DVDepListBox(bPrintSelectTag,sName,iSize,sSelected,dsData,iVals,iTexts,iRels,oRelValue,bPrintContents,iCompareBy,bPrintDash,sDashVal,sClass,iTabIndex, sEvents, "----------------------");
		}

        /// <summary>
        /// Collects the array statements from the core overload into one script block and writes it
        /// after the list.
        /// </summary>
        public void DVDepListBox(bool bPrintSelectTag, string sName, int iSize, string sSelected, DataView dvData, int iVals, int iTexts, int iRels, object oRelValue, bool bPrintContents, int iCompareBy, bool bPrintDash, string sDashVal, string sClass, int iTabIndex, string sEvents, string sDashText)
        {
            StringBuilder sScript = new StringBuilder();
            sScript.Append("<script language=\"JavaScript\">");

            DVDepListBox(bPrintSelectTag, sName, iSize, sSelected, dvData, iVals, iTexts, iRels, oRelValue, bPrintContents, iCompareBy, bPrintDash, sDashVal, sClass, iTabIndex, sEvents, ref sScript, sDashText);

            sScript.Append("</script>");

            W(sScript.ToString());
        }

		/// <summary>
		/// The caller's StringBuilder gathers the array statements so the caller can write them in
		/// one script block, for example for several lists; the default dash text is used.
		/// </summary>
		public void DVDepListBox(bool bPrintSelectTag, string sName, int iSize, string sSelected, DataView dvData, int iVals, int iTexts, int iRels, object oRelValue, bool bPrintContents, int iCompareBy, bool bPrintDash, string sDashVal, string sClass, int iTabIndex, string sEvents, ref StringBuilder sScript)
		{
			DVDepListBox(bPrintSelectTag,sName,iSize,sSelected,dvData,iVals,iTexts,iRels,oRelValue,bPrintContents,iCompareBy,bPrintDash,sDashVal,sClass,iTabIndex, sEvents, ref sScript, "----------------------");
		}

		public string ParseStringJS(string sValue)
		{
			// Backslashes are doubled first so that the backslashes added for quotes are not
			// doubled again, and trailing spaces are trimmed. For example, He's "a\b" becomes
			// He\'s \"a\\b\".
			return (Convert.ToString(sValue).Replace(@"\",@"\\").TrimEnd(new Char[]{' '}).Replace("\"", "\\\"").Replace("'", @"\'"));
		}

		public string ParseStringJS(object oValue)
		{
			// DBNull.Value gives an empty string through ToString.
			return this.ParseStringJS(oValue.ToString());
		}

		/// <summary>
		/// Core dependent-list writer; a null sScript skips the client array and writes only the
		/// select and its options.
		/// </summary>
		public void DVDepListBox( bool bPrintSelectTag , string sName , int iSize , string sSelected , DataView dvData , int iVals , int iTexts , int iRels , object oRelValue , bool bPrintContents , int iCompareBy , bool bPrintDash , string sDashVal , string sClass , int iTabIndex, string sEvents, ref StringBuilder sScript, string sDashText)
		{
			if(sScript != null) {
                sScript.Append("var arr" + sName + " = new Array();");
            }
            
            int iPos = 0;
			
			if (bPrintSelectTag)
                W("<select name=\"" + sName + "\" size=\"" + iSize + "\"" + sEvents + " class=\"" + sClass + "\"" + GetTabIndex(iTabIndex) + ">");

            if (bPrintDash)
            {
                W("<option value=\"" + sDashVal + "\"" + WSelected("0", sSelected) + ">" + sDashText + "</option>");

                if (sScript != null)
                {
                    sScript.Append("arr" + sName + "[" + iPos + "]=new Array(3);");
                    sScript.Append("arr" + sName + "[" + iPos + "][0]=\"" + sDashText + "\";");
                    sScript.Append("arr" + sName + "[" + iPos + "][1]=\"\";");
                    sScript.Append("arr" + sName + "[" + iPos + "][2]=\"\";");
                }
                iPos++;
            }

			foreach (DataRowView drv in dvData)
			{
				// A row becomes an option when bPrintContents is set or its iRels column equals
				// oRelValue as text. This way only children of the current parent value appear,
				// while the array keeps all rows.
				if (bPrintContents || (oRelValue !=null && oRelValue.ToString() == drv[iRels].ToString()))
				{
					//Build the option item
					this.BuildOptionItem(drv[iVals].ToString(), drv[iTexts].ToString(), sSelected, iCompareBy);
				}
				//Build arrays for javascript functions
                if (sScript != null)
                {
                    sScript.Append("arr" + sName + "[" + iPos + "]=new Array(3);\r");
                    sScript.Append("arr" + sName + "[" + iPos + "][0]=\"" + this.ParseStringJS(drv[iTexts]) + "\";");
                    sScript.Append("arr" + sName + "[" + iPos + "][1]=\"" + this.ParseStringJS(drv[iVals]) + "\";");
                    // A negative iRels writes an empty related value into the array.
                    if (iRels >= 0)
                    {
                        sScript.Append("arr" + sName + "[" + iPos + "][2]=\"" + this.ParseStringJS(drv[iRels]) + "\";");
                    }
                    else
                    {
                        sScript.Append("arr" + sName + "[" + iPos + "][2]=\"" + "\";");
                    }
                }
				
				// iPos counts every row, shown or not, so array positions follow the view order.
				iPos++;
			}

		    if (bPrintSelectTag)
                W("</select>");
		}

		public void GenArray( string sName , DataSet dsData, int iVals , int iTexts , int iRels , object By, string sTableName)
		{
			// Uses the default view of the named table.
			this.GenArray(sName, dsData.Tables[sTableName].DefaultView, iVals, iTexts, iRels, By);
		}

		/// <summary>
		/// Writes the same arr{sName} layout as the dependent lists, but with no select or options;
		/// all three columns are read by index.
		/// </summary>
		public void GenArray( string sName , DataView dvData , int iVals , int iTexts , int iRels , object By)
		{
			W("\r<script language=\"JavaScript\">\r");
			W("var arr" + sName + " = new Array();\r");
			int iPos = 0;

			foreach ( DataRowView drv in dvData )
			{
				W("arr" + sName + "[" + iPos + "]=new Array(3);\r");
				W("arr" + sName + "[" + iPos + "][0]=\"" + this.ParseStringJS(drv[iTexts]) + "\";\r");
				W("arr" + sName + "[" + iPos + "][1]=\"" + this.ParseStringJS(drv[iVals]) + "\";\r");
				W("arr" + sName + "[" + iPos + "][2]=\"" + this.ParseStringJS(drv[iRels]) + "\";\r");
				iPos++;
			}
			W("</script>\r");
		}

        /// <summary>
        /// iCompareBy 1 matches sSelected against the text, and any other value matches against the
        /// value. For example, value 3 with text Lima and sSelected Lima is selected only with
        /// iCompareBy 1.
        /// </summary>
        public void BuildOptionItem(string sValue, string sText, string sSelected, int iCompareBy)
        {
            string sValue2;

            if (iCompareBy == 1)
            {
                sValue2 = sText;
            }
            else
            {
                sValue2 = sValue;
            }

            W("<option value=\"" + sValue + "\"" + this.WSelected(sValue2, sSelected) + ">" + sText + "</option>");
        }

        public void BuildDateListBox(int iListType, string sListName, string sSelected, int iTabIndex)
        {
            int iStart = 0;
            int iEnd = 0;

            // Type 1 gives days 1 to 31, type 2 months 1 to 12, and type 3 the current year minus
            // 5 to plus 5 (11 options). Any other type leaves both bounds at 0 and writes a single
            // option 0.
            switch (iListType)
            {
                case 1:
                    iStart = 1;
                    iEnd = 31;
                    break;
                case 2:
                    iStart = 1;
                    iEnd = 12;
                    break;
                case 3:
                    iStart = System.DateTime.Now.Year - 5;
                    iEnd = System.DateTime.Now.Year + 5;
                    break;
            }

            // The first option has an empty value and dashes as its text.
            W("<SELECT name=\"" + sListName + "\"" + GetTabIndex(iTabIndex) + "><option value=\"\">-----</option>");
            for (int i = iStart; i <= iEnd; i++)
            {
                if (iListType == 2)
                {
                    // Months show their names from MONTHS but keep the number as value; comparing
                    // by value means sSelected "3" selects Marzo.
                    this.BuildOptionItem(i.ToString(), MONTHS[i], sSelected, 2);
                }
                else
                {
                    this.BuildOptionItem(i.ToString(), i.ToString(), sSelected, 2);
                }
            }
            W("</SELECT>");
        }

        public void Enter()
        {
            // Writes a visible line break followed by a carriage return in the source.
            W("<br>\r");
        }
        #endregion

        #region HTML Elements
        public void Table()
        {
            W("<table border=\"0\" cellspacing=\"1\" cellpadding=\"1\" width=\"90%\">\r");
        }

        public void FTable()
        {
            W("</table>\r");
        }

		public void TTH()
		{
			W("<th>");
		}

        public void TTD()
        {
            W("<td>");
        }

        /// <summary>
        /// Attributes are written only for non-empty arguments; for example, "center" and "" give
        /// &lt;td align="center"&gt;.
        /// </summary>
        public void TTD(string salign, string svalign)
        {
            W("<td");

            if (salign.Length > 0)
            {
                W(" align=\"" + salign + "\"");
            }

            if (svalign.Length > 0)
            {
                W(" valign=\"" + svalign + "\"");
            }

            W(">");
        }

        public void TTD(string salign, string svalign, string sClassName)
        {
            W("<td");

            if (salign.Length > 0)
            {
                W(" align=\"" + salign + "\"");
            }

            if (svalign.Length > 0)
            {
                W(" valign=\"" + svalign + "\"");
            }
            if (sClassName.Length > 0)
            {
                W(" class=\"" + sClassName + "\"");
            }

            W(">");
        }

        public void TTD(string salign, string svalign, string sClassName, string sRowSpan)
        {
            W("<td");

            if (salign.Length > 0)
            {
                W(" align=\"" + salign + "\"");
            }

            if (svalign.Length > 0)
            {
                W(" valign=\"" + svalign + "\"");
            }

            if (sClassName.Length > 0)
            {
                W(" class=\"" + sClassName + "\"");
            }

            if (sRowSpan.Length > 0)
            {
                W(" rowspan=\"" + sRowSpan + "\"");
            }
            W(">");
        }

        public void FTD()
        {
            W("");
        }

        public void TTR()
        {
            W("<tr>\r");
        }

        public void FTR()
        {
            W("");
        }

        public void FForm()
        {
            W("</form>\r");
        }
        #endregion

        #region Render methods

        public void RenderLocation(string Location) {
            this.RenderLocation(Location, false);
        }

        public void RenderLocation(string Location, bool useCurrentCaseList)
        {
            // Newlines and quotes are removed and angle brackets encoded so the text fits inside
            // the double-quoted JavaScript argument below.
            Location = Location.Replace("\n", "");
            Location = Location.Replace("\"", "");
            Location = Location.Replace("'", "");
            Location = Location.Replace("<", "&lt;");
            Location = Location.Replace(">", "&gt;");

            W("<script language=\"javascript\">\n");

            // bool.ToString gives "True" or "False", so it is lower-cased to form the JavaScript
            // literal true or false.
            W("\tBASetLocationFromMain(\"" + Location + "\"," + useCurrentCaseList.ToString().ToLower() + ");\n");

            W("</script>\n");
        }

        public void RenderFormHelpText(string helpText)
        {
            // setTimeout delays the setHelp call by 1000 ms; helpText goes unchanged into a
            // double-quoted string, so callers pass text that fits there.
            W("<script language=\"javascript\">setTimeout(setMessage, 1000); function setMessage(){setHelp(\"\", \"" + helpText + "\", 2);}</script>\n");
        }

        #endregion
    }
}
